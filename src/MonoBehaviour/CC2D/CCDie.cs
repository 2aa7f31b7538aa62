/*
 * Mirrors a UI die onto a sprite die by copying child sprites every frame.
 */
using UnityEngine;

public class CCDie : MonoBehaviour {
    public GameObject die2D;

    // Update is called once per frame
    void Update () {
        UpdateIcons();
    }

    public void UpdateIcons () {
        // Copies exactly eight faces and needs at least eight children on both objects, matched by
        // index.
        for (int i = 0; i < 8; i++) {
            Transform childSprite = transform.GetChild (i);
            Transform childImage = die2D.transform.GetChild (i);

            childSprite.GetComponent<SpriteRenderer> ().sprite = childImage.GetComponent<UnityEngine.UI.Image> ().sprite;
        }
    }
}
