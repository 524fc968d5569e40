/*
 * Keeps a grid of board blocks in step across a Photon room by toggling Image components on
 * numbered children of each block. Public methods only send an RPC to all clients, the caller
 * included. The matching Pun method on each client then checks the index and a setting flag on
 * that client's own GameManager before changing its copy of the block. Prisoner, fake-prisoner and
 * guard changes also resize and show sight areas on that block. Trap and find checks write their
 * result to the shared GameManager error text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public class BlockPlay : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Used for every RPC here. The method names passed as strings must match the [PunRPC] methods
    /// below exactly.
    /// </summary>
    [SerializeField]
    private PhotonView PV;

    /// <summary>
    /// Parent whose children are the blocks in index order. Each block's own children are addressed
    /// only by position, so reordering them in the hierarchy changes what every method toggles.
    /// </summary>
    [SerializeField]
    private Transform blocks;
    
    [SerializeField]
    private GameManager gameManager;

    public void CageSetting(int _index)
    {
        PV.RPC("CageSettingPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void CageSettingPun(int _index)
    {
        // Each receiver checks the index because the public wrapper passes it on unchecked, and
        // GetChild would throw outside 0 to childCount - 1.
        if(!IsBlockIndex(_index))
        {
            return;
        }
        // The flag is read from this client's GameManager, so the toggle happens only on clients
        // where cage setting is on.
        if(gameManager.isCageSetting)
        {
            blocks.GetChild(_index).GetChild(1).GetComponent<Image>().enabled = !blocks.GetChild(_index).GetChild(1).GetComponent<Image>().IsActive();
        }
    }

    public void ExitSetting(int _index)
    {
        PV.RPC("ExitSettingPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void ExitSettingPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        if(gameManager.isExitSetting)
        {
            blocks.GetChild(_index).GetChild(2).GetComponent<Image>().enabled = !blocks.GetChild(_index).GetChild(2).GetComponent<Image>().IsActive();
        }
    }

    public void PrisonerSetting(int _index)
    {
        PV.RPC("PrisonerSettingPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void PrisonerSettingPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        if(gameManager.isPrisonerSetting)
        {
            ClearErrorMsg();
            // Each call steps through three cases. A shown real marker (child 3) is hidden;
            // otherwise a shown fake marker (child 10) is hidden; the real marker is shown only
            // when both are off. So a block with only a fake marker takes two calls: fake off,
            // then real on.
            if(blocks.GetChild(_index).GetChild(3).GetComponent<Image>().enabled)
            {
                blocks.GetChild(_index).GetChild(3).GetComponent<Image>().enabled = false;
            }
            else if(!blocks.GetChild(_index).GetChild(3).GetComponent<Image>().enabled && blocks.GetChild(_index).GetChild(10).GetComponent<Image>().enabled)
            {
                blocks.GetChild(_index).GetChild(10).GetComponent<Image>().enabled = false;
            }
            else if(!blocks.GetChild(_index).GetChild(3).GetComponent<Image>().enabled)
            {
                blocks.GetChild(_index).GetChild(3).GetComponent<Image>().enabled = true;
            }

            // Sight squares have a side of (2 * _sight - 1) * 100. With guardSight 1, _sight is 2
            // and the square is 300 by 300. Child 7 takes the guard sight and child 8 the prisoner
            // sight; both run locally on each client.
            CheckGuardsSight(gameManager.guardSight + 1, _index);
            CheckGuard(gameManager.prisonerSight + 1, _index);
        }
    }

    public void GuardSetting(int _index)
    {
        PV.RPC("GuardSettingPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void GuardSettingPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        if(gameManager.isGuardSetting)
        {
            // Toggles child 4, then broadcasts the sight area for child 9 and a trap check for the
            // same block.
            blocks.GetChild(_index).GetChild(4).GetComponent<Image>().enabled = !blocks.GetChild(_index).GetChild(4).GetComponent<Image>().enabled;
            CheckPrisoner(gameManager.guardSight + 1, _index);
            CheckTrap(_index);
        }
    }

    public void CleanSetting(int _index)
    {
        PV.RPC("CleanSettingPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void CleanSettingPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        if(gameManager.isCleanSetting)
        {
            blocks.GetChild(_index).GetChild(5).GetComponent<Image>().enabled = !blocks.GetChild(_index).GetChild(5).GetComponent<Image>().enabled;
        }
    }

    public void FakePrisoner(int _index)
    {
        PV.RPC("FakePrisonerPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void FakePrisonerPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        if(gameManager.isFakePrisonerSetting)
        {
            ClearErrorMsg();
            // Unlike PrisonerSettingPun, this only flips child 10 and leaves child 3 as it is,
            // then resizes the same two sight areas.
            blocks.GetChild(_index).GetChild(10).GetComponent<Image>().enabled = !blocks.GetChild(_index).GetChild(10).GetComponent<Image>().enabled;
            CheckGuardsSight(gameManager.guardSight + 1, _index);
            CheckGuard(gameManager.prisonerSight + 1, _index);
        }
    }

    //blocks.GetChild(_index).GetChild(3).GetComponent<Image>().enabled 는 죄수/블럭이 있을 때 true
    //blocks.GetChild(_index).GetChild(10).GetComponent<Image>().enabled 는 가짜죄수/블럭이 있을 때 true

    public void Trap(int _index)
    {
        PV.RPC("TrapPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void TrapPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        if(gameManager.isTrapSetting)
        {
            blocks.GetChild(_index).GetChild(11).GetComponent<Image>().enabled = !blocks.GetChild(_index).GetChild(11).GetComponent<Image>().enabled;
        }
    }

    public void CheckTrap(int _index)
    {
        PV.RPC("CheckTrapPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void CheckTrapPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        // The message is written only when child 11 is enabled; otherwise the current error text
        // is left unchanged.
        if(blocks.GetChild(_index).GetChild(11).GetComponent<Image>().enabled)
        {
            gameManager.errorMsg.text = "! " + _index + " 번 슬롯에 함정이 작동되었습니다.";
        }
    }

    public void CheckPrisoner(int _sight, int _index)
    {
        PV.RPC("CheckPrisonerPun", RpcTarget.All, _sight, _index);
    }

    [PunRPC]
    private void CheckPrisonerPun(int _sight, int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        // Same square formula as CheckGuardsSight: _sight 3 gives 5 * 100 = 500. The RectTransform
        // and BoxCollider2D get the same size, so the visible area and its collision area match.
        Vector2 tempVector = new Vector2((_sight + (_sight - 1)) * 100, (_sight + (_sight - 1)) * 100);
        blocks.GetChild(_index).GetChild(9).GetComponent<RectTransform>().sizeDelta = tempVector;
        blocks.GetChild(_index).GetChild(9).GetComponent<BoxCollider2D>().size = tempVector;
        blocks.GetChild(_index).GetChild(9).gameObject.SetActive(true);
    }

    public void OpenPrisoner(int _index)
    {
        PV.RPC("OpenPrisonerPun", RpcTarget.All, _index);
    }

    [PunRPC]
    private void OpenPrisonerPun(int _index)
    {
        if(!IsBlockIndex(_index))
        {
            return;
        }
        // The real marker is revealed only while GameManager.hiding is false, but a fake marker is
        // revealed whatever hiding is. When both are enabled, the same message is sent twice.
        if(!gameManager.hiding && blocks.GetChild(_index).GetChild(3).GetComponent<Image>().enabled)
        {
            blocks.GetChild(_index).GetChild(3).gameObject.SetActive(true);
            FindPrisonerMsg();
        }
        if(blocks.GetChild(_index).GetChild(10).GetComponent<Image>().enabled)
        {
            blocks.GetChild(_index).GetChild(10).gameObject.SetActive(true);
            FindPrisonerMsg();
        }
    }

    public void FindPrisonerMsg()
    {
        PV.RPC("FindPrisonerMsgPun", RpcTarget.All);
    }

    [PunRPC]
    private void FindPrisonerMsgPun()
    {
        gameManager.errorMsg.text = "! 죄수가 발견되었다";
    }

    /// <summary>
    /// Not an RPC, so it runs only on the client that calls it. It is reached from inside Pun
    /// handlers that already run on every client.
    /// </summary>
    public void CheckGuardsSight(int _sight, int _index)
    {
        Vector2 tempVector = new Vector2((_sight + (_sight - 1)) * 100, (_sight + (_sight - 1)) * 100);
        blocks.GetChild(_index).GetChild(7).GetComponent<RectTransform>().sizeDelta = tempVector;
        blocks.GetChild(_index).GetChild(7).GetComponent<BoxCollider2D>().size = tempVector;
        blocks.GetChild(_index).GetChild(7).gameObject.SetActive(true);
    }

    public void OutputErrorMsg(int _index)
    {
        // Shown only when the SelectPlayer on this same GameObject marks the local player as
        // prisoner. The text is set locally and is not sent to others.
        if(GetComponent<SelectPlayer>().isPrisoner)
        {
            gameManager.errorMsg.text = "! " + _index + " 번 칸은 교도관의 시야범위";
        }
    }

    public void ClearErrorMsg()
    {
        gameManager.errorMsg.text = null;
    }

    private bool IsBlockIndex(int _index)
    {
        // BlockSetting.blockIndex starts at -1, which this rejects.
        return _index >= 0 && _index < blocks.childCount;
    }

    public void CheckGuard(int _sight, int _index)
    {
        Vector2 tempVector = new Vector2((_sight + (_sight - 1)) * 100, (_sight + (_sight - 1)) * 100);
        blocks.GetChild(_index).GetChild(8).GetComponent<RectTransform>().sizeDelta = tempVector;
        blocks.GetChild(_index).GetChild(8).GetComponent<BoxCollider2D>().size = tempVector;
        blocks.GetChild(_index).GetChild(8).gameObject.SetActive(true);
    }
}
