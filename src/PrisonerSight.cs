/*
 * One-shot trigger probe: its first 2D contact deactivates it, and a slot contact activates that
 * slot's child at index 4.
 */
using UnityEngine;

public class PrisonerSight : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("slot"))
        {
            DetectedBlock(other.gameObject);
        }
        gameObject.SetActive(false);
    }

    void DetectedBlock(GameObject _block)
    {
        _block.transform.GetChild(4).gameObject.SetActive(true);
    }
}
