/*
 * One-shot trigger probe: its first 2D contact deactivates it, and a slot contact where either
 * that slot's or the parent block's child-4 image is enabled makes the parent's BlockSetting
 * report an error.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuardSight : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("slot"))
        {
            if (other.transform.GetChild(4).GetComponent<Image>().enabled || transform.parent.GetChild(4).GetComponent<Image>().enabled)
            { //죄수배치칸, 교도관배치칸이 안이면서 다른곳
                transform.parent.GetComponent<BlockSetting>().OutputErrorMsg();
            }
        }
        gameObject.SetActive(false);
    }
}
