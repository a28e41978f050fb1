using UnityEngine;
using UnityEngine.UI;

public class UIInputFieldLimit : MonoBehaviour
{
    public InputField ifield;
    public Text text;
    // Use this for initialization
    void Start()
    {
        ifield.onValueChanged.AddListener(ValueChange);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ValueChange(string value)
    {
        // Shows the current character count. For input "abc", the text reads "3".
        text.text = ifield.text.Length + string.Empty;
    }
}
