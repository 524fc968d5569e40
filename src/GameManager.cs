/*
 * Holds the shared lobby and map-editing state for a networked game and keeps it in step across
 * clients with Photon RPCs. Each public button handler only sends an RPC to RpcTarget.All, so the
 * matching Pun method runs on every client, the sender included, and there flips a setting flag
 * and tints its button. The edited map size is handed to MapController when the map is created,
 * and SelectPlayer and SightControl read the blocks container and the sight values. Block visuals
 * are driven by toggling children of each block by fixed index, so these methods depend on the
 * child order of the Block prefab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using TMPro;

public class GameManager : MonoBehaviourPunCallbacks
{
    [SerializeField] PhotonView PV;

    public TextMeshProUGUI errorMsg;

    [SerializeField] GameObject gameStartBtn;

    /// <summary>
    /// Container whose children are the map blocks; loops here call GetChild(12) on each block, so
    /// every block must have at least 13 children.
    /// </summary>
    public Transform blocks;

    public bool isCageSetting;  //죄수방 설정
    public bool isExitSetting;  //출구 설정
    public bool isCleanSetting; //그림자 제거 기능
    public bool isPrisonerSetting;  //죄수 배치기능
    public bool isGuardSetting; //교도관 배치 설정
    public bool isFindSetting;  //찾기전용 설정
    public bool isFakePrisonerSetting;  //가짜 죄수
    public bool isTrapSetting;  //함정

    [Header("mapbuild")]
    [SerializeField] GameObject mapBuildUI; //맵제작UI
    [SerializeField] Image cageSettingUI;   //죄수방설정UI
    [SerializeField] Image exitSettingUI;   //출구설정UI
    [SerializeField] Image shadowRemoverUI; //지우개기능UI
    [SerializeField] Image PrisonerDeployUI;    //죄수배치UI
    [SerializeField] Image GuardDeployUI;   //교도관배치UI
    [SerializeField] Image hideUI;  //숨기
    [SerializeField] Image findHideUI;  //찾기
    [SerializeField] Image fakePrisonerUI;  //가짜죄수
    [SerializeField] Image trapUI;  //함정

    public Mapsize mapsize;
    /// <summary>
    /// Working copies of the size. They start at 0 rather than at mapsize, so after one x+ press
    /// mapsize.x becomes 1 even if mapsize was set in the Inspector.
    /// </summary>
    private int tempMapSizeX;
    private int tempMapSizeY;

    [Header("detected")]
    public bool detectedPrisoner;   //죄수 들킴 (교도관 시점 변경)
    public bool hiding; //숨는 중. 숨어야 교도관에게 보이지 않음

    [Header("TestBtn")]
    [SerializeField] GameObject dropdownBtn;

    /// <summary>
    /// Tracks which of OpenShadow's two views is showing; it lives only on this client and is never
    /// sent by RPC.
    /// </summary>
    bool openShadow = false;
    public void OnOffDropDownBtn()
    {
        dropdownBtn.SetActive(!dropdownBtn.activeSelf);
    }

    /// <summary>
    /// Local toggle with no RPC. The first call activates every child of each block and then hides
    /// children 5 to 9 and 12. The next call hides all children and shows only 0, 1, 2, 5, 6 and
    /// 12. Each call also shows or hides all play buttons through the SelectPlayer on this object.
    /// </summary>
    public void OpenShadow()
    {
        if (openShadow == false)
        {
            openShadow = true;

            for (int x = 0; x < blocks.childCount; x++)
            {
                // The inner bound comes from the first block, so every block must have at least as
                // many children as block 0.
                for (int y = 0; y < blocks.GetChild(0).childCount; y++)
                {
                    blocks.GetChild(x).GetChild(y).gameObject.SetActive(true);
                }

                // These run after the loop so that these children end hidden even though the loop
                // has just activated them.
                blocks.GetChild(x).GetChild(7).gameObject.SetActive(false);
                blocks.GetChild(x).GetChild(8).gameObject.SetActive(false);
                blocks.GetChild(x).GetChild(9).gameObject.SetActive(false);

                blocks.GetChild(x).GetChild(5).gameObject.SetActive(false);
                blocks.GetChild(x).GetChild(6).gameObject.SetActive(false);
                blocks.GetChild(x).GetChild(12).gameObject.SetActive(false);

            }
            GetComponent<SelectPlayer>().TurnOnOffAllBtns(true);
        }
        else if (openShadow == true)
        {
            openShadow = false;

            for (int x = 0; x < blocks.childCount; x++)
            {
                for (int y = 0; y < blocks.GetChild(0).childCount; y++)
                {
                    blocks.GetChild(x).GetChild(y).gameObject.SetActive(false);
                }
                blocks.GetChild(x).GetChild(0).gameObject.SetActive(true);
                blocks.GetChild(x).GetChild(1).gameObject.SetActive(true);
                blocks.GetChild(x).GetChild(2).gameObject.SetActive(true);

                blocks.GetChild(x).GetChild(5).gameObject.SetActive(true);
                blocks.GetChild(x).GetChild(6).gameObject.SetActive(true);
                blocks.GetChild(x).GetChild(12).gameObject.SetActive(true);
            }
            GetComponent<SelectPlayer>().TurnOnOffAllBtns(false);
        }
        else
        {
            Debug.Log("버그");
        }

    }



    public void MapBuild(int _num) //0 x+, 1 x-, 2 y+, 3 y-
    {
        // Only the code is sent. Each client applies the step to its own working sizes, so sizes
        // agree only while all clients start from the same values and receive the same calls.
        PV.RPC("MapBuildPun", RpcTarget.All, _num);
    }
    [PunRPC]
    void MapBuildPun(int _num)
    {
        // Sizes are not clamped, so from 0 one code 1 gives -1. Any code other than 0 to 3 throws
        // before mapsize or the labels change.
        switch (_num)
        {
            case 0: tempMapSizeX += 1; break;
            case 1: tempMapSizeX -= 1; break;
            case 2: tempMapSizeY += 1; break;
            case 3: tempMapSizeY -= 1; break;
            default: throw new Exception("잘못 지정된 값");
        }
        mapsize.x = tempMapSizeX;
        mapsize.y = tempMapSizeY;
        // The labels are found by path: the first text under mapBuildUI's first child shows x, and
        // the one under its second child shows y.
        mapBuildUI.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = mapsize.x.ToString();
        mapBuildUI.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = mapsize.y.ToString();
    }
    public void CreateMap()
    {
        PV.RPC("CreateMapPun", RpcTarget.All);
    }
    [PunRPC]
    void CreateMapPun()
    {
        // Uses the first MapController found in the scene, then hides the build panel once the
        // grid exists.
        FindObjectOfType<MapController>().MapCreate(mapsize.x, mapsize.y);
        mapBuildUI.SetActive(false);
    }

    public void GameStart()
    {
        PV.RPC("GameStartPun", RpcTarget.All);
    }

    [PunRPC]
    void GameStartPun()
    {
        // On every block, children 3 and 4 are hidden and child 12 is shown. Its Image is also
        // re-enabled, since SetActive alone would not make it visible if that component had been
        // disabled.
        for (int i = 0; i < blocks.childCount; i++)
        {
            blocks.GetChild(i).GetChild(3).gameObject.SetActive(false);
            blocks.GetChild(i).GetChild(4).gameObject.SetActive(false);

            blocks.GetChild(i).GetChild(12).gameObject.SetActive(true);
            blocks.GetChild(i).GetChild(12).GetComponent<Image>().enabled = true;
        }
        gameStartBtn.SetActive(false);
    }

    public void CageSetting_BtnUI()
    {
        PV.RPC("CageSetting_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void CageSetting_BtnUIPun()
    {
        // Pattern shared by the setting RPCs below. The flag is flipped, then the button keeps its
        // red channel while green and blue become 0 when on or 1 when off. For example, white
        // (1,1,1) becomes red (1,0,0). The Vector4 converts implicitly to Color.
        isCageSetting = !isCageSetting;
        if (isCageSetting)
        {
            cageSettingUI.color = new Vector4(cageSettingUI.color.r, 0, 0, 1);
        }
        else
        {
            cageSettingUI.color = new Vector4(cageSettingUI.color.r, 1, 1, 1);
        }
    }

    public void ExitSetting_BtnUI()
    {
        PV.RPC("ExitSetting_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void ExitSetting_BtnUIPun()
    {
        isExitSetting = !isExitSetting;
        if (isExitSetting)
        {
            exitSettingUI.color = new Vector4(exitSettingUI.color.r, 0, 0, 1);
        }
        else
        {
            exitSettingUI.color = new Vector4(exitSettingUI.color.r, 1, 1, 1);
        }
    }


    public void ShadowRemover_BtnUI()
    {
        PV.RPC("ShadowRemover_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void ShadowRemover_BtnUIPun()
    {
        isCleanSetting = !isCleanSetting;
        if (isCleanSetting)
        {
            shadowRemoverUI.color = new Vector4(shadowRemoverUI.color.r, 0, 0, 1);
        }
        else
        {
            shadowRemoverUI.color = new Vector4(shadowRemoverUI.color.r, 1, 1, 1);
        }
    }

    public void PrisonerDeploy_BtnUI()
    {
        PV.RPC("PrisonerDeploy_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void PrisonerDeploy_BtnUIPun()
    {
        // Prisoner and fake-prisoner placement exclude each other: this always clears the fake
        // flag and resets its button before toggling prisoner placement.
        isFakePrisonerSetting = false;
        fakePrisonerUI.color = new Vector4(fakePrisonerUI.color.r, 1, 1, 1);
        isPrisonerSetting = !isPrisonerSetting;
        if (isPrisonerSetting)
        {
            PrisonerDeployUI.color = new Vector4(PrisonerDeployUI.color.r, 0, 0, 1);
        }
        else
        {
            PrisonerDeployUI.color = new Vector4(PrisonerDeployUI.color.r, 1, 1, 1);
        }
    }
    public void GuardDeply_BtnUI()
    {
        PV.RPC("GuardDeply_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void GuardDeply_BtnUIPun()
    {
        isGuardSetting = !isGuardSetting;
        if (isGuardSetting)
        {
            GuardDeployUI.color = new Vector4(GuardDeployUI.color.r, 0, 0, 1);
        }
        else
        {
            GuardDeployUI.color = new Vector4(GuardDeployUI.color.r, 1, 1, 1);
        }
    }

    public void Hide_BtnUI()
    {
        PV.RPC("Hide_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void Hide_BtnUIPun()
    {
        hiding = !hiding;
        if (hiding)
        {
            hideUI.color = new Vector4(hideUI.color.r, 0, 0, 1);
        }
        else
        {
            hideUI.color = new Vector4(hideUI.color.r, 1, 1, 1);
        }
    }

    public void FineHide_BtnUI()
    {
        PV.RPC("FineHide_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void FineHide_BtnUIPun()
    {
        isFindSetting = !isFindSetting;
        if (isFindSetting)
        {
            findHideUI.color = new Vector4(findHideUI.color.r, 0, 0, 1);
            // Entering find mode turns hiding off but leaves the hide button's tint as it was.
            hiding = false;
        }
        else
        {
            // For example, if hide was on before find mode, its green channel is still 0, so
            // hiding becomes true again here.
            findHideUI.color = new Vector4(findHideUI.color.r, 1, 1, 1);
            // Back to what the hide button shows.
            hiding = hideUI.color.g == 0;

        }
    }
    public void FakePrisoner_BtnUI()
    {
        PV.RPC("FakePrisoner_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void FakePrisoner_BtnUIPun()
    {
        // Mirror of PrisonerDeploy_BtnUIPun: real prisoner placement is cleared before fake
        // placement is toggled.
        isPrisonerSetting = false;
        PrisonerDeployUI.color = new Vector4(PrisonerDeployUI.color.r, 1, 1, 1);
        isFakePrisonerSetting = !isFakePrisonerSetting;
        if (isFakePrisonerSetting)
        {
            fakePrisonerUI.color = new Vector4(fakePrisonerUI.color.r, 0, 0, 1);
        }
        else
        {
            fakePrisonerUI.color = new Vector4(fakePrisonerUI.color.r, 1, 1, 1);
        }
    }
    public void Trap_BtnUI()
    {
        PV.RPC("Trap_BtnUIPun", RpcTarget.All);
    }
    [PunRPC]
    void Trap_BtnUIPun()
    {
        isTrapSetting = !isTrapSetting;
        if (isTrapSetting)
        {
            trapUI.color = new Vector4(trapUI.color.r, 0, 0, 1);
        }
        else
        {
            trapUI.color = new Vector4(trapUI.color.r, 1, 1, 1);
        }
    }
    /// <summary>
    /// Serializable so it appears in the Inspector; MapController uses x as the grid's column
    /// count.
    /// </summary>
    [Serializable] public struct Mapsize
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Start values for the sight ranges. SightControl reads them in its Start and writes them back
    /// on each change.
    /// </summary>
    public int guardSight = 2;

    public int prisonerSight = 1;
}
