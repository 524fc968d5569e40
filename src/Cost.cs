/*
 * Keeps two counters in step across all clients. A start cost is edited with plus and minus, then
 * committed. An in-game cost is reset from the committed value and then raised or lowered. Every
 * change is sent by RPC to all clients, so each holds the same values as long as it receives the
 * same calls in the same order.
 */
using UnityEngine;
using TMPro;
using Photon.Pun;

public class Cost : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private PhotonView PV;

    [SerializeField]
    private TextMeshProUGUI startCostSetting;

    [SerializeField]
    private TextMeshProUGUI ingameCost;
    
    /// <summary>
    /// Committed start value: only CostSettingCompletePun writes it and only CostRefeshPun reads
    /// it.
    /// </summary>
    private int startCost = 0;
    private int tempStartCost = 0;
    private int tempIngameCost = 0;

    public void StartCostPlus()
    {
        PV.RPC("StartCostPlusPun", RpcTarget.All);
    }

    [PunRPC]
    private void StartCostPlusPun()
    {
        // No bounds are applied, so repeated minus calls go below zero.
        tempStartCost++;
        startCostSetting.text = tempStartCost.ToString();
    }

    public void StartCostMinus()
    {
        PV.RPC("StartCostMinusPun", RpcTarget.All);
    }

    [PunRPC]
    private void StartCostMinusPun()
    {
        tempStartCost--;
        startCostSetting.text = tempStartCost.ToString();
    }

    public void CostSettingComplete()
    {
        PV.RPC("CostSettingCompletePun", RpcTarget.All);
    }

    [PunRPC]
    private void CostSettingCompletePun()
    {
        // Example: three plus calls show 3, this commits 3, CostRefesh sets the in-game cost to 3,
        // and one CostMinus then shows 2.
        startCost = tempStartCost;
    }

    public void CostRefesh()
    {
        PV.RPC("CostRefeshPun", RpcTarget.All);
    }

    [PunRPC]
    private void CostRefeshPun()
    {
        tempIngameCost = startCost;
        ingameCost.text = startCost.ToString();
    }

    public void CostPlus()
    {
        PV.RPC("CostPlusPun", RpcTarget.All);
    }

    [PunRPC]
    private void CostPlusPun()
    {
        tempIngameCost++;
        ingameCost.text = tempIngameCost.ToString();
    }

    public void CostMinus()
    {
        PV.RPC("CostMinusPun", RpcTarget.All);
    }

    [PunRPC]
    private void CostMinusPun()
    {
        tempIngameCost--;
        ingameCost.text = tempIngameCost.ToString();
    }
}
