/*
 * Flips the Image between sprite1 and sprite2 every swapDelay seconds. The first flip, after one
 * delay, shows sprite2.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwapImages : MonoBehaviour
{
    public Sprite sprite1;
    public Sprite sprite2;
    public float swapDelay = 0.5f;

    private Image image;
    private float leftTime;
    private bool firstSpriteActive = true;

    void Start()
    {
        image = GetComponent<Image>();
        leftTime = swapDelay;
    }

    // Update is called once per frame
    void Update()
    {
      leftTime -= Time.deltaTime;
      if(leftTime <= 0){
        // Resetting rather than adding drops any overshoot from a long frame.
        leftTime = swapDelay;
        firstSpriteActive = !firstSpriteActive;
        image.sprite = firstSpriteActive?sprite1:sprite2;
      }
    }
}
