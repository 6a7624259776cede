/*
 * Shows stamina as a bar and label from 0 to 100 percent, with a static instance set in Awake.
 * Every change goes through SetPercent, which clamps. DownStamina tells the ball controller once,
 * when stamina first reaches zero, and ignores further drains until stamina is raised again.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaView : MonoBehaviour
{
    public static StaminaView instance;
    public static StaminaView Instance => instance;

    [SerializeField] private Image fillImage;
    [SerializeField] private Text percentText;
    [SerializeField] private BallController ballController;

    public int CurrentPercentShow { get; private set; }

    private void Awake()
    {
        instance = this;
        SetPercent(100);
    }

    public void OnShow()
    {
        gameObject.SetActive(true);
        SetPercent(100);
    }

    public void OnHide()
    {
        gameObject.SetActive(false);
    }

    public void DownStamina(int value)
    {
        if (CurrentPercentShow <= 0)
        {
            return;
        }
        // From 10, a drain of 25 clamps to 0 and fires OnOutOfStamina; a later drain returns
        // early.
        SetPercent(CurrentPercentShow - value);
        if (CurrentPercentShow <= 0)
        {
            ballController.OnOutOfStamina();
        }
    }

    public void UpStamina(int value)
    {
        SetPercent(CurrentPercentShow + value);
    }

    public void ChangeColor(Color color)
    {
        fillImage.color = color;
    }

    private void SetPercent(int value)
    {
        CurrentPercentShow = Mathf.Clamp(value, 0, 100);
        fillImage.fillAmount = CurrentPercentShow / 100f;
        percentText.text = CurrentPercentShow + "%";
    }
}
