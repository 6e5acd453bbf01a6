/*
 * Fills a fraction display with an optional whole-number part, a numerator and a denominator, and
 * scales the divider line to the longer of the two fraction strings. The three-argument SetValue
 * also clears or sets the whole-number text and moves it; the two-argument one leaves that text
 * where it is.
 */
using UnityEngine;
using TMPro;

public class A22_Fraction : MonoBehaviour
{
    public Transform basePoint;
    public TextMeshPro txt_f;
    public TextMeshPro txt_c;
    public TextMeshPro txt_m;
    public GameObject line;

    public float ItemWidth()
    {
        return txt_m.text.Length;
    }

    public void SetValue(string father, string child, string mother)
    {
        if (father=="0")
        {
            txt_f.text = "";
        }
        else
        {
            txt_f.text = father;
        }
        
        txt_c.text = child;
        txt_m.text = mother;
        int maxLength = txt_c.text.Length;
        if (txt_m.text.Length > maxLength)
        {
            maxLength = txt_m.text.Length;
        }
        // Each character adds 0.25 to the line's x scale, so "12" over "5" gives maxLength 2 and
        // scale 0.5.
        line.transform.localScale = new Vector3(0.25f*maxLength, 0.02f, 1f);
        txt_f.transform.position = new Vector3(-2.15f+maxLength*0.25f,0,0);

    }

    public void SetValue(string child, string mother)
    {
        txt_c.text = child;
        txt_m.text = mother;
        int maxLength = txt_c.text.Length;
        if (txt_m.text.Length > maxLength)
        {
            maxLength = txt_m.text.Length;
        }
        line.transform.localScale = new Vector3(0.25f * maxLength, 0.02f, 1f);

    }

}
