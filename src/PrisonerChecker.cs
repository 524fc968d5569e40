/*
 * One-shot trigger probe: its first 2D contact deactivates it, and if that contact is a slot, it
 * calls the slot's BlockSetting.OpenPrisoner.
 */
using UnityEngine;

public class PrisonerChecker : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("slot"))
        {
            CheckPrisoner(other.gameObject);
        }

        gameObject.SetActive(false);
    }

    void CheckPrisoner(GameObject _block)
    {
        _block.GetComponent<BlockSetting>().OpenPrisoner();
    }
}
