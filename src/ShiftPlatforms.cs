/*
 * When a cut narrows the path, resizes the newest 23 entries of KnifeControl.platforms to the new
 * width and lays them end to end again. The finish line (in game mode 1) and the diamond pickup
 * move with the platforms named by PlaySceneManager. Start must find the object tagged Knife
 * before any call. SetNextMaxCutLinePos places the max-cut marker near the right edge of the
 * knife's current platform.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShiftPlatforms : MonoBehaviour
{
    [SerializeField]
    public GameObject maxCutLine;

    private GameObject knife;
    private KnifeControl s_kc;

    public List<GameObject> affectedPlatforms = new List<GameObject>();

   void Start(){
     knife = GameObject.FindGameObjectWithTag("Knife");
     s_kc = knife.GetComponent<KnifeControl>();
   }

    public void ShiftAllPlatforms (float _lengthBefore, float _lengthLeft) {
      // Example: lengths 10 then 6 give a shift of 2.
      float shift = (_lengthBefore - _lengthLeft) / 2f;
      // Needs at least 23 platforms; the newest is added first, so the Reverse below restores list
      // order.
      for(int i = 1; i <= 23; i++){
        affectedPlatforms.Add(s_kc.platforms[s_kc.platforms.Count - i]);
      }
      foreach(GameObject platform in affectedPlatforms){
        platform.transform.localScale = new Vector3(_lengthLeft, platform.transform.localScale.y, platform.transform.localScale.z);
      }
      affectedPlatforms.Reverse();
      // Shifting the centre left by half the lost length keeps the left edge fixed. With centre x,
      // old width 10 and new width 6, the left edge is x-5 before and (x-2)-3 = x-5 after.
      affectedPlatforms[0].transform.position = new Vector3(affectedPlatforms[0].transform.position.x - shift, affectedPlatforms[0].transform.position.y, affectedPlatforms[0].transform.position.z);

      bool isFirst = true;
      int index = 1;
      foreach(GameObject platform in affectedPlatforms){
        if(isFirst){
          isFirst = false;
          continue;
        }
        // Centres sit exactly _lengthLeft apart, so each platform touches its neighbour.
        platform.transform.position = new Vector3(affectedPlatforms[0].transform.position.x + _lengthLeft * index, platform.transform.position.y, platform.transform.position.z);
        index++;
        if(GameManager.instance.gameMode == 1 && platform.name.Equals(PlaySceneManager.instance.finishPlatformName)){
          // 25 units beyond the right edge of the named platform.
          PlaySceneManager.instance.finishLine.transform.position = new Vector3(platform.transform.position.x + 25f + _lengthLeft / 2f, PlaySceneManager.instance.finishLine.transform.position.y, PlaySceneManager.instance.finishLine.transform.position.z);
        }
        if(platform.name.Equals(PlaySceneManager.instance.diamondPlatformName)){
          PlaySceneManager.instance.diamondPickup.transform.position = new Vector3(platform.transform.position.x + _lengthLeft / 2f, 15.61f, -0.5f);
        }
      }
      // Add appends on each call, so clearing stops the next call from handling stale entries.
      affectedPlatforms.Clear();
    }

    public void SetNextMaxCutLinePos () {
      var currentPlatform = s_kc.currentPlatform;
      // Example: platform x 10 and width 6, marker width 7, gives 10 + 3 - 1 - 0.4 = 11.6.
      maxCutLine.transform.position = new Vector3(currentPlatform.transform.position.x + (currentPlatform.transform.localScale.x/2) - maxCutLine.transform.localScale.x/7 - 0.4f, maxCutLine.transform.position.y, maxCutLine.transform.position.z);
  }
}
