/*
 * Acts as a slider form item configured from an XML node, sending each change of value. Setup sets
 * the title, range and start value. Start then takes the label's current text as a format string
 * with "{0}" for the value and wires the change handler. The handler updates the label and sends
 * "command_id|value", with whole numbers sent as integers and fractions in
 * XmlDocumentNode.CurrentCulture.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using XMLSystem.Xml;

public class SetupSlider : SetupObject
{
    [SerializeField] private Slider slider;
    [SerializeField] private TextMeshProUGUI label;

    XmlDocumentNode node;
    string format;

    private void Start() 
    {
        // Setup has already put the title into the label, so the title itself serves as the
        // format, e.g. "Speed {0}" shows "Speed 3".
        format = label.text;

        if (slider.wholeNumbers)
        {
            if (format.Contains("{0}")) label.text = string.Format(format, (int)slider.value);
        }
        else
        {
            // string.Format without a provider uses the thread culture here, unlike the sent value
            // below.
            if (format.Contains("{0}")) label.text = string.Format(format, slider.value);
        }

        // The listener is added after Setup set the start value, so that initial value is not
        // sent.
        slider.onValueChanged.AddListener((val) =>
        {
            if (slider.wholeNumbers)
            {
                if (format.Contains("{0}")) label.text = string.Format(format, (int)val);
                // The cast truncates: 3.0 sends "3".
                Send(node.GetValue("command_id"), ((int)val).ToString());
            }
            else
            {
                if (format.Contains("{0}")) label.text = string.Format(format, val);
                Send(node.GetValue("command_id"), val.ToString(XmlDocumentNode.CurrentCulture));
            }
        });
    }

    public override void Setup(XmlDocumentNode _node)
    {
        node = _node;

        label.text = node.GetValue("title");
        slider.minValue = node.GetValue<float>("min");
        slider.maxValue = node.GetValue<float>("max");
        //значение "max" не указано - значит слайдер должен считать от 0 к 1 и быть дробным 
        if (slider.maxValue == default) slider.maxValue = 1;
        //стартовая позиция слайдера берется из "value"
        slider.value = node.GetValue<float>("value");
        //Если максимальное значение больше 1, то слайдер целочисленный 
        slider.wholeNumbers = slider.maxValue > 1;
    }
}
