/*
 * Turns off line drawing while the pointer is over this collider.
 */
using UnityEngine;

public class OnMouseOverExample : MonoBehaviour
{

    void OnMouseOver()
    {
        DrawLine2D.CanDraw = false;

    }
    void OnMouseExit()
    {
        DrawLine2D.CanDraw = true;
    }

}
