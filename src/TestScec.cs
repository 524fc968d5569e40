/*
 * Pressing L on any client sends an RPC that raises a counter on every client and shows it, so
 * each count reflects the presses received.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class TestScec : MonoBehaviourPunCallbacks
{
    public PhotonView PV;
    public Text text;

    int count = 0;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            PV.RPC("InputText", RpcTarget.All);
        }
    }

    [PunRPC]
    void InputText()
    {
        count++;
        text.text = count.ToString();
    }
}
