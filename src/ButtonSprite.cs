/*
 * Puts the first sprite of spriteList on the attached UI2DSprite at start.
 */
using UnityEngine;

public class ButtonSprite : MonoBehaviour {
    public Sprite[] spriteList;
    // Use this for initialization
    void Start () {
        this.GetComponent<UI2DSprite>().sprite2D = spriteList[0];
    }
}
