/*
 * Continue hides this popup and then calls ComebackMainMenu on the linked ball controller.
 */
using UnityEngine;

public class PopupTutorial : MonoBehaviour
{
    [SerializeField] private BallController ballController;

    public void OnClickContinue()
    {
        gameObject.SetActive(false);
        ballController.ComebackMainMenu(0f, true);
    }
}
