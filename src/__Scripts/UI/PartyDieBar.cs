/*
 * Sizes a UI bar in proportion to value out of maxValue, across a fixed 250-unit width and 65-unit
 * height. Setting either property redraws the bar immediately.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyDieBar : MonoBehaviour {

    public Image bar;
    int _maxValue;
    public int maxValue {
        get{ return _maxValue; }
        set{
            _maxValue = value;
            UpdateBar();
        }
    }
    int _value;
    public int value {
        get{ return _value; }
        set{
            _value = value;
            UpdateBar();
        }
    }

    void UpdateBar(){
        // Each unit is worth 250/maxValue. With maxValue 5 and value 3, that is 50 × 3, giving a
        // width of 150.
        float barLength = 250f / maxValue;
        Vector2 size = new Vector2(barLength * value, 65f);
        bar.rectTransform.sizeDelta = size; 

    }
}
