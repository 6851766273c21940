/*
 * Shows a slider's value as a label, rounded to a whole number, or "off" when it rounds below 0.5;
 * for example, 2.4 reads "2" and 0.3 reads "off".
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionSlider : MonoBehaviour
{
    [SerializeField] private Slider _optionSiler;
    [SerializeField] private Text _valueText;

    private void Awake()
    {
        _optionSiler.onValueChanged.AddListener( OnValueChanged );
    }

    private void OnValueChanged( float value )
    {
        value = Mathf.RoundToInt( value );

        if ( value < 0.5f )
        {
            value = 0;
            _valueText.text = "off";
        }
        else
            _valueText.text = value.ToString();
    }
}
