/*
 * Shows infoText in this object's Text component, copying it every frame so a SetText call appears
 * on the next Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBox : MonoBehaviour
{
    public string infoText = string.Empty;

    void Start()
    {
    }
    void Update()
    {
        this.GetComponent<Text>().text = infoText;
    }
    void LateUpdate()
    {
    }

    public void SetText(string txt)
    {
        infoText = txt;
    }
}
