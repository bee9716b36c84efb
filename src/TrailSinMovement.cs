/*
 * Rocks this object's x rotation on a sine of elapsed time, keeping the angle continuous when
 * frequency changes. Each frame it also colours the knife, its aim and its wire by colorDiff,
 * which is how far the knife's x is from the remaining edge (previousCutPos + widthLeft). Start
 * finds the objects tagged Knife and PlaySceneManager, so both must exist. During the end of a
 * level, a green state close to the edge starts EndLevelLogic(false).
 */
using UnityEngine;

public class TrailSinMovement : MonoBehaviour
{
    public float amplitude = 2f;
    public float frequency = 0.5f;
    private float _frequency;
    private float phase;
    private Transform trans;
    private GameObject knife;
    [SerializeField]
    private GameObject knifeAim;
    [SerializeField]
    private GameObject knifeWire;
    [SerializeField]
    private Material red;
    [SerializeField]
    private Material yellow;
    [SerializeField]
    private Material green;

    private bool justWokeUp;
    private GameObject playSceneManager;
    private ShiftPlatforms s_sp;
    private KnifeControl s_kc;

    private float timeSinceStart;

    public bool allowMovement = false;

    public float colorDiff;
    public bool knifegreen = false;

    public bool endLevelLogicCalled = false;

    void Start()
    {
        knife = GameObject.FindGameObjectWithTag("Knife");
        s_kc = knife.GetComponent<KnifeControl>();
        playSceneManager = GameObject.FindGameObjectWithTag("PlaySceneManager");
        s_sp = playSceneManager.GetComponent<ShiftPlatforms>();

        trans = transform;
        
        // Levels 1 and 2 start with time 0.5 rather than 1, which changes where on the wave the
        // swing begins.
        if(GameManager.instance.level == 1 || GameManager.instance.level == 2){
          StartMovement(0.5f);
        } else {
          StartMovement(1f);
        }
    }

    public void StartMovement(float time = 1f){
      ResetMovement(time);
    }

    public void ResetMovement(float time = 1f){
        trans.eulerAngles = new Vector3(-8.552f, trans.eulerAngles.y, trans.eulerAngles.z);

        allowMovement = true;
        justWokeUp = true;

        // Overrides any inspector value with 0.85 and syncs _frequency, so CalcNewFreq does not
        // fire until other code changes frequency.
        frequency = 0.85f;
        timeSinceStart = time;
        _frequency = frequency;
        phase = 0;
    }
    // Update is called once per frame
    int colorIndex = 0;
    
    void Update()
    {
      if(allowMovement){
        timeSinceStart += Time.deltaTime;
          
          if (this.frequency != _frequency)
          {
              CalcNewFreq();
          }

        Vector3 localRot = trans.eulerAngles;
        // Example: amplitude 2, t = 1, frequency 0.85, phase 0 gives sin(0.85)·2 ≈ 1.50 degrees;
        // the swing spans -2 to 2.
        localRot.x = Mathf.Sin(timeSinceStart * _frequency + phase)*amplitude;
        
        UpdateColorIndicators();

        trans.eulerAngles = localRot;
      }
    }

    public void CalcNewFreq()
  {
    // Picks the phase so the new frequency gives the same sine argument now, modulo 2π, so the
    // angle does not jump. Example: t = 2, old frequency 0.85, phase 0 gives 1.7; a new frequency
    // of 1.0 gives 2.0, so phase becomes -0.3.
    float currentPhaseTime = (timeSinceStart * _frequency + phase) % (Mathf.PI * 2);
    float toSetPhaseTime = (timeSinceStart * frequency) % (Mathf.PI * 2);
    phase = currentPhaseTime - toSetPhaseTime;
    _frequency = frequency;
  }

    public void InvertPhase(){
      // When frequency equals _frequency, the new argument is π minus the old one. The sine and
      // the angle stay the same, but the cosine flips sign, so the swing turns back without a
      // jump.
      phase = Mathf.PI - 2 * frequency * timeSinceStart - phase;
    }

    public void UpdateColorIndicators(){
      colorDiff = s_kc.previousCutPos + s_kc.widthLeft - s_kc.transform.position.x;
    // colorIndex makes each branch reassign materials only when the colour changes. Red means the
    // knife is past the edge (negative colorDiff) and applies only outside the end of a level.
    if(colorIndex != 1 && PlaySceneManager.instance.s_kc.endLevel == false && colorDiff < 0.0f){
      colorIndex = 1;
      knifegreen = false;
        if(knife.transform.childCount > 0){
        MeshRenderer[] allRenders = knife.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer rend in allRenders){
          rend.sharedMaterial = red;
            }
        }else{
        knife.GetComponent<MeshRenderer>().sharedMaterial = red;
        }
      knifeAim.GetComponent<MeshRenderer>().sharedMaterial = red;
      knifeWire.GetComponent<MeshRenderer>().sharedMaterial = red;
      // Only the red branch turns off emission on the cut line's first material.
      PlaySceneManager.instance.cutLineMax.GetComponent<MeshRenderer>().materials[0].DisableKeyword("_EMISSION");
    }else if(colorIndex != 2 && PlaySceneManager.instance.s_kc.endLevel == false && colorDiff > 3.5f)
    {
      colorIndex = 2;
      knifegreen = false;
        if(knife.transform.childCount > 0){
        MeshRenderer[] allRenders = knife.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer rend in allRenders){
          rend.sharedMaterial = yellow;
            }
        }else{
        knife.GetComponent<MeshRenderer>().sharedMaterial = yellow;
        }
      knifeAim.GetComponent<MeshRenderer>().sharedMaterial = yellow;
      knifeWire.GetComponent<MeshRenderer>().sharedMaterial = yellow;
    }else if(colorIndex != 3 && colorDiff <= 3.5f && colorDiff >= 0.0f)
    {
      colorIndex = 3;
      knifegreen = true;
        if(knife.transform.childCount > 0){
        MeshRenderer[] allRenders = knife.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer rend in allRenders){
          rend.sharedMaterial = green;
            }
        }else{
        knife.GetComponent<MeshRenderer>().sharedMaterial = green;
        }
      knifeAim.GetComponent<MeshRenderer>().sharedMaterial = green;
      knifeWire.GetComponent<MeshRenderer>().sharedMaterial = green;
    }else if(PlaySceneManager.instance.s_kc.endLevel == true && colorIndex == 3 && colorDiff < 1.0f)
      PlaySceneManager.instance.s_kc.EndLevelLogic(false);
    }
}
