/*
 * Edits the guard and prisoner sight ranges stored on the GameManager of the same object and keeps
 * them in step across clients. Each button sends an RPC to all clients. On each client, the Pun
 * method changes a local copy by one, writes it to GameManager and updates the label.
 */
using UnityEngine;
using Photon.Pun;
using TMPro;

public class SightControl : MonoBehaviourPunCallbacks
{
    [SerializeField] PhotonView PV;

    [SerializeField] TextMeshProUGUI guardSight;
    [SerializeField] TextMeshProUGUI prisonerSight;

    int tempGuardSight;
    int tempPrisonerSight;

    void Start()
    {
        // The copies are taken once here, so a value set directly on GameManager later is
        // overwritten by the next button step.
        tempGuardSight = GetComponent<GameManager>().guardSight;
        guardSight.text = tempGuardSight.ToString();

        tempPrisonerSight = GetComponent<GameManager>().prisonerSight;
        prisonerSight.text = tempPrisonerSight.ToString();
    }

    public void Btn_GuardSightPlus()
    {
        PV.RPC("Btn_GuardSightPlusPun", RpcTarget.All);
    }
    [PunRPC]
    void Btn_GuardSightPlusPun()
    {
        // The copies are relative, so clients agree only while all of them started from the same
        // GameManager values and receive the same calls.
        tempGuardSight += 1;
        GetComponent<GameManager>().guardSight = tempGuardSight;
        guardSight.text = tempGuardSight.ToString();
    }

    public void Btn_GuardSightMinus()
    {
        PV.RPC("Btn_GuardSightMinusPun", RpcTarget.All);
    }
    [PunRPC]
    void Btn_GuardSightMinusPun()
    {
        // Values are not bounded: from the default guard sight of 2, three presses give -1.
        tempGuardSight -= 1;
        GetComponent<GameManager>().guardSight = tempGuardSight;
        guardSight.text = tempGuardSight.ToString();
    }

    public void Btn_PrisonerSightPlus()
    {
        PV.RPC("Btn_PrisonerSightPlusPun", RpcTarget.All);
    }
    [PunRPC]
    void Btn_PrisonerSightPlusPun()
    {
        tempPrisonerSight += 1;
        GetComponent<GameManager>().prisonerSight = tempPrisonerSight;
        prisonerSight.text = tempPrisonerSight.ToString();
    }

    public void Btn_PrisonerSightMinus()
    {
        PV.RPC("Btn_PrisonerSightMinusPun", RpcTarget.All);
    }
    [PunRPC]
    void Btn_PrisonerSightMinusPun()
    {
        tempPrisonerSight -= 1;
        GetComponent<GameManager>().prisonerSight = tempPrisonerSight;
        prisonerSight.text = tempPrisonerSight.ToString();
    }
}
