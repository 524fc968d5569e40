/*
 * Per-block button handlers that forward this block's index to the scene's BlockPlay, which
 * broadcasts each action to all clients.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BlockSetting : MonoBehaviour
{
    private BlockPlay blockPlay;
    /// <summary>
    /// Starts at -1, which BlockPlay rejects, so it must be set to the block's child position
    /// before the buttons do anything.
    /// </summary>
    public int blockIndex = -1;
    
    void Start()
    {
        // Takes the first BlockPlay found in the scene. The handlers below depend on Start having
        // run.
        blockPlay = FindObjectOfType<BlockPlay>();
    }

    public void CageSetting_btn()
    {
        blockPlay.CageSetting(blockIndex);
    }

    public void ExitSetting_btn()
    {
        blockPlay.ExitSetting(blockIndex);
    }

    public void PrisonerSetting_btn()
    {
        blockPlay.PrisonerSetting(blockIndex);
    }

    public void GuardSetting_btn()
    {
        blockPlay.GuardSetting(blockIndex);
    }

    public void CleanSetting_btn()
    {
        blockPlay.CleanSetting(blockIndex);
    }

    public void FakePrisoner_btn()
    {
        blockPlay.FakePrisoner(blockIndex);
    }

    public void Trap_btn()
    {
        blockPlay.Trap(blockIndex);
    }

    public void OpenPrisoner()
    {
        blockPlay.OpenPrisoner(blockIndex);
    }

    public void OutputErrorMsg()
    {
        blockPlay.OutputErrorMsg(blockIndex);
    }
}
