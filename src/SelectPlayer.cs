/*
 * Switches the local player between a prisoner view and a guard view of the map, on this client
 * only and without RPCs. Selecting a role hides the other role's button, the other role's chat
 * button and the free-sight button. It then flips the role flag and rewrites which children of
 * each block are visible, through GameManager's blocks container, showing or hiding the
 * play-button groups to match. The roles exclude each other: a role can only be toggled while the
 * other is off; otherwise an error text is shown and nothing else changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectPlayer : MonoBehaviour
{
    [SerializeField] GameManager gameManager;

    public bool isPrisoner;
    public bool isGuard;

    [SerializeField] TextMeshProUGUI errorMsg;

    [SerializeField] Image prisonerUI;
    [SerializeField] Image guardUI;

    [SerializeField] GameObject[] prisonerPlayBtns;
    [SerializeField] GameObject[] guardPlayBtns;
    [SerializeField] GameObject[] playBtnsAll;

    [Header("Chat")]
    [SerializeField] GameObject prisonerChatBtn;
    [SerializeField] GameObject guardChatBtn;

    [Header("FreeSightBtn")]
    [SerializeField] GameObject freeSigth;

    public void SelectPrisoner()
    {
        // These are hidden on every call, even when the toggle is refused or turns the role off,
        // and nothing in this class shows them again.
        guardUI.gameObject.SetActive(false);

        guardChatBtn.SetActive(false);
        freeSigth.SetActive(false);
        if (isGuard == false)
        {
            isPrisoner = !isPrisoner;
            // Setting the text to null clears any earlier refusal message.
            errorMsg.text = null;
            if (isPrisoner)
            {
                prisonerUI.color = new Vector4(1, 0, 0, 1);
                PrisonerTurn();
                // All play buttons are shown first and then the guard group is hidden, so a button
                // in both arrays ends hidden.
                NeutralBlack(false);
                TurnOnOffAllBtns(true);
                TurnOnOffGuardBtns(false);
                // Entry 3 of playBtnsAll is shared by both roles and relabeled for each, so the
                // array needs at least four entries.
                playBtnsAll[3].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "죄수 배치";
            }
            else
            {
                prisonerUI.color = new Vector4(1, 1, 1, 1);
                // Turning the role off shows children 6 and 12 again but leaves the changes that
                // PrisonerTurn made to children 3, 4, 5, 10 and 11.
                NeutralBlack(true);
                TurnOnOffAllBtns(false);
            }
        }
        else
        {
            errorMsg.text = "!교도관 시점을 해제";
        }
    }

    public void SelectGuard()
    {
        prisonerUI.gameObject.SetActive(false);

        prisonerChatBtn.SetActive(false);
        freeSigth.SetActive(false);
        if (isPrisoner == false)
        {
            isGuard = !isGuard;
            errorMsg.text = null;
            if (isGuard)
            {
                guardUI.color = new Vector4(1, 0, 0, 1);
                GuardTurn();
                NeutralBlack(false);
                TurnOnOffAllBtns(true);
                TurnOnOffPrisonerBtns(false);
                playBtnsAll[3].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "죄수 제거";
            }
            else
            {
                guardUI.color = new Vector4(1, 1, 1, 1);
                NeutralBlack(true);
                TurnOnOffAllBtns(false);
            }
        }
        else
        {
            errorMsg.text = "!죄수 시점을 해제";
        }
    }


    /// <summary>
    /// Prisoner view: on each block, children 3, 5, 10 and 11 are shown and child 4 is hidden.
    /// GuardTurn sets the opposite state for the same five children.
    /// </summary>
    private void PrisonerTurn()
    {
        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(5).gameObject.SetActive(true);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(3).gameObject.SetActive(true);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(4).gameObject.SetActive(false);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(10).gameObject.SetActive(true);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(11).gameObject.SetActive(true);
        }
    }

    private void GuardTurn()
    {
        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(5).gameObject.SetActive(false);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(4).gameObject.SetActive(true);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(3).gameObject.SetActive(false);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(10).gameObject.SetActive(false);
        }

        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(11).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or hides children 6 and 12 of every block together; selecting a role hides them and
    /// deselecting shows them.
    /// </summary>
    void NeutralBlack(bool _state)
    {
        for (int i = 0; i < gameManager.blocks.childCount; i++)
        {
            gameManager.blocks.GetChild(i).GetChild(6).gameObject.SetActive(_state);
            gameManager.blocks.GetChild(i).GetChild(12).gameObject.SetActive(_state);
        }
    }




    /// <summary>
    /// Each of these three helpers sets every object in its array to the same state.
    /// GameManager.OpenShadow also calls TurnOnOffAllBtns.
    /// </summary>
    public void TurnOnOffPrisonerBtns(bool _onOff)
    {
        for (int i = 0; i < prisonerPlayBtns.Length; i++)
        {
            prisonerPlayBtns[i].SetActive(_onOff);
        }
    }
    public void TurnOnOffGuardBtns(bool _onOff)
    {
        for (int i = 0; i < guardPlayBtns.Length; i++)
        {
            guardPlayBtns[i].SetActive(_onOff);
        }
    }
    public void TurnOnOffAllBtns(bool _onOff)
    {
        for (int i = 0; i < playBtnsAll.Length; i++)
        {
            playBtnsAll[i].SetActive(_onOff);
        }
    }
}
