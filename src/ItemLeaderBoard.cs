/*
 * Fills one leaderboard row from a ListUsers entry and keeps its four labels on the localization
 * system's arial font, reapplying it on enable and on every localization update while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Evvezo.Utils;
using DefaultNamespace;


public class ItemLeaderBoard : MonoBehaviour
{
    [SerializeField]
    private Text topTxt;

    [SerializeField]
    private Text nameTxt;

    [SerializeField]
    private Text scoreTxt;

    [SerializeField]
    private Text levelTxt;

    public void OnEnable()
    {
        CyraraLocalization.Instance.OnUpdateLocalization += OnUpdateLocalization;
        OnUpdateLocalization();
    }

    public void OnDisable()
    {
        CyraraLocalization.Instance.OnUpdateLocalization -= OnUpdateLocalization;
    }
    
    private void OnUpdateLocalization()
    {
        topTxt.font = CyraraLocalization.Instance.arialFont;
        nameTxt.font = CyraraLocalization.Instance.arialFont;
        scoreTxt.font = CyraraLocalization.Instance.arialFont;
        levelTxt.font = CyraraLocalization.Instance.arialFont;
    }
    
    public void InitContent(LeaderBoardRequest.ListUsers info)
    {
        topTxt.text = info.index.ToString() ;
        nameTxt.text = info.fbName.ToString();
        scoreTxt.text = info.score.ToString();
        // Level is shown with an Lv prefix, so level 12 reads Lv 12.
        levelTxt.text = "Lv " + info.level.ToString();

    }
}
