using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tracks beat accuracy as a counter from 0 to Size_. Overflow raises Multiplier_ by 0.1, and
/// underflow lowers it by 0.1.
/// </summary>
public class ScoreCounter : MonoBehaviour
{
    //---------- VARIABLES ----------
    int multiplierState_ = 0;
    public GameObject TextObj_;
    Text text_ = null;  // Text that displays the multiplier
    RectTransform textRect_ = null;  // Text that displays the multiplier
    RectTransform rect_; // Empty object which holds the multiplier. (We need this since we're animating the object as well, and it causes interferences)
    public int Size_ = 10;
    public float Multiplier_ = 1.0f;
    public float MaximumFault_ = .3f;
    public float Lerp_ = .75f;
    public float TextPulseSize_ = 2f;
    float textPulse_ = 1;
    public float TextLerp_ = .75f;

    //---------- FUNCTIONS ----------
   void Start()
    {
        // Integer division, so Size_ 10 or 11 both start at 5.
        multiplierState_ = Size_ / 2; // Our multiplier state will be an integer, starting at its' midway point. The max and min is respective to the Size_.

        rect_ = GetComponent<RectTransform>();

        if (TextObj_ != null)
        {
            text_ = TextObj_.GetComponent<Text>();
            textRect_ = TextObj_.GetComponent<RectTransform>();
        }
        else
        {
            Debug.Log("Please assign the multiplier text!");
        }
    }

    // Update is called once per frame
    void Update()
    {
        Animate();
        AnimateNumber();
    }

    void Animate()
    {
        if (rect_ != null)
        {
            Vector3 localScale = rect_.localScale;
            // LerpAngle takes the shortest path around 360, so this only eases directly while
            // Size_ stays under 180. The fixed per-frame factor makes the speed depend on frame
            // rate.
            localScale.y = Mathf.LerpAngle(localScale.y, multiplierState_, Lerp_); // Lerping between the state y-value and the scale y-value
            rect_.localScale = localScale;
        }
    }

    void AnimateNumber()
    {
        if (TextObj_ != null)
        {
            if (textPulse_ > 1)
            {
                Vector3 textLocal_ = textRect_.localScale;
                // Decays the pulse toward 1. For example, with TextLerp_ 0.75 the values go 2 →
                // 1.75 → 1.5625.
                textPulse_ = Mathf.LerpAngle(1, textPulse_, TextLerp_);

                textLocal_.x = textPulse_;
                textLocal_.y = textPulse_;
                textRect_.localScale = textLocal_;
            } else if (textPulse_ < 1)
            {
                // A pulse below 1 is snapped back to normal size.
                textPulse_ = 1;

                Vector3 textLocal_ = textRect_.localScale;
                textLocal_.x = textPulse_;
                textLocal_.y = textPulse_;
                textRect_.localScale = textLocal_;
            }
        }
    }

    public void Input(float fault)
    {
        // The fault is at most half a beat, so MaximumFault_ only has an effect when it is below
        // beatSpeed / 2.
        if (fault <= MaximumFault_)
        {
            multiplierState_ += 1;
        }
        else
        {
            multiplierState_ -= 1;
        }

        // Multiplier System based on the Size_ and Multiplier_
        if (multiplierState_ > Size_)
        {
            Multiplier_ += .1f;
            multiplierState_ = 1;
            textPulse_ = TextPulseSize_;
            // Needs TextObj_ to hold a Text component, because text_ is only set in Start when
            // TextObj_ is assigned.
            text_.text = "" + Multiplier_;
        }
        else if (multiplierState_ < 0)
        {
            Multiplier_ -= .1f;
            multiplierState_ = Size_-1;
            textPulse_ = TextPulseSize_;
            text_.text = "" + Multiplier_;
        }
    }
}
