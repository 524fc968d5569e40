/*
 * Builds the map grid by instantiating the Resources prefab "Block" under this object, where the
 * GridLayoutGroup arranges the copies.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapController : MonoBehaviour
{
    GameManager gameManager;

    GridLayoutGroup gridLayoutGroup;//맵 크기(맵 구성)
    GameObject mapBlock;    //칸

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        gridLayoutGroup = GetComponent<GridLayoutGroup>();
        mapBlock = Resources.Load<GameObject>("Block");
    }

    /// <summary>
    /// Start must run first, because it loads the prefab and layout. _x sets the column count, and
    /// blocks get indices and labels 0 to _x*_y-1, so 3 by 2 gives 0 to 5 with 3 per row. A product
    /// of zero or less creates no blocks.
    /// </summary>
    public void MapCreate(int _x, int _y)
    {
        gridLayoutGroup.constraintCount = _x;

        int numberOfBlocks = _x * _y;
        for (int i = 0; i < numberOfBlocks; i++)
        {
            GameObject block = Instantiate(mapBlock, transform.position, Quaternion.identity, transform);
            block.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = i.ToString();

            block.GetComponent<BlockSetting>().blockIndex = i;
        }
    }
}
