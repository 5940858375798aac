/*
 * Shows "Up level N" text that drifts up 1.2 units over one second; the whole object is destroyed
 * two seconds later.
 */
using UnityEngine;

public class EffUpgradeLevel : MonoBehaviour {
    public TextMesh txtUpLevel;

    internal void SetValue(int level)
    {
        // Resetting the position first makes each call start the text at the object's origin.
        txtUpLevel.transform.localPosition = Vector3.zero;
        txtUpLevel.text = "Up level " + level;
        LeanTween.move(txtUpLevel.gameObject, txtUpLevel.transform.position + new Vector3(0, 1.2f), 1);
        Destroy(gameObject, 2);
    }
}
