/*
 * Animates a burst of chip images flying from one screen point to another when chips are awarded.
 * Any caller invokes the static DisplayChipAward action, and each enabled instance runs Play. Play
 * hides the pool, records start and end positions, and starts one coroutine per chip with
 * staggered delays. Awake builds the pool once, either as NumChips inactive chip copies or, in
 * UIEffect mode, as a single entry pointing at ChipPrefab itself. Each chip eases position, scale
 * and color from the prefab's starting values to EndScaling and EndColor over AnimationTime, then
 * hides itself.
 */
using UnityEngine;
using System.Collections;
using System;
using DoozyUI;

[System.Obsolete]
public class ChipAnimationManager : MonoBehaviour 
{
    /// <summary>
    /// Takes the amount plus optional source and destination transforms. Null transforms fall back
    /// to the default positions, and amounts of zero or less play nothing.
    /// </summary>
    public static Action<int, Transform, Transform> DisplayChipAward;

    /// <summary>
    /// Configuration
    /// </summary>
    [Header("Positions")]
    public RectTransform DefaultSourcePosition;
    public RectTransform DefaultDestinationPosition;

    public GameObject ChipPrefab;

    /// <summary>
    /// Awake reads this to size spritePool, and Play spreads its start delays over it, so it must
    /// not change after Awake.
    /// </summary>
    public int NumChips = 30;
    public float AnimationTime = 0.5f;
    public float LastChipDelay = 0.35f;//this should be LOWER than the animation time.

    public Vector3 EndScaling = Vector3.one;
    public Color EndColor = Color.white;
    /// <summary>
    /// Captured from ChipPrefab in Awake only when useUIEffect is false. Otherwise they keep their
    /// defaults of zero scale and fully clear black.
    /// </summary>
    Vector3 StartScale;
    Color StartColor;

    public bool useRandomChipPlacement = false;
    /// <summary>
    /// Only the x component is read, and it serves as the half-range for both the x and y jitter.
    /// </summary>
    public Vector3 RandomChipPlacementVector;

    //Internal state
    protected Vector3 fromPos, toPos;
    protected RectTransform thisRectTransform;
    protected RectTransform[] spritePool;

    public bool useUIEffect = false;


    
	void Awake ()
    {
        thisRectTransform = GetComponent<RectTransform>();

        spritePool = new RectTransform[NumChips];
        if (!useUIEffect)
        {
            for (int i = 0; i < NumChips; i++)
            {
                GameObject thisChip = Instantiate(ChipPrefab);
                if (thisChip != null)
                {
                    spritePool[i] = thisChip.GetComponent<RectTransform>();

                    spritePool[i].transform.SetParent(this.transform);
                    // Pool entries start hidden at the origin. AnimateChip moves each one to
                    // fromPos before showing it.
                    spritePool[i].transform.position = Vector3.zero;
                    spritePool[i].transform.localScale = Vector3.one;


                    spritePool[i].gameObject.SetActive(false);
                }
            }
            // The prefab's scale and Image color become the starting look of every animation, so
            // ChipPrefab needs an Image component here.
            StartScale = ChipPrefab.transform.localScale;
            StartColor = ChipPrefab.GetComponent<UnityEngine.UI.Image>().color;
        }
        else
        {
            // UIEffect mode replaces the pool with one entry, the prefab itself. Its UIEffect
            // particle system is played and stopped instead of toggling chips.
            spritePool = new RectTransform[1];
            spritePool[0] = ChipPrefab.GetComponent<RectTransform>();
        }
        
    }


    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means only enabled instances respond to
        // DisplayChipAward.
        DisplayChipAward += OnPlayerAwardedChips;
    }

    void OnDisable()
    {
        DisplayChipAward -= OnPlayerAwardedChips;
    }

    void OnPlayerAwardedChips(int chipsAwarded, Transform start, Transform end)
    {

        if (chipsAwarded > 0)
        {
            Play(start != null ? start : DefaultSourcePosition, end != null ? end : DefaultDestinationPosition);
        }
    }
    //Public Methods
    public void Play(Transform source, Transform destination)
    {

        //Set to initial positions of element to be moved and the start and end positions
        Stop();

        //set the position properties
        SetPositions(source, destination);
        // Start delays are spread evenly up to LastChipDelay. With 30 chips and 0.35 s, chip i
        // waits i times about 0.0117 s, so the last chip starts at about 0.34 s.
        float delay = LastChipDelay/NumChips;
        for(int i = 0; i < spritePool.Length; i++)
        {
            StartCoroutine(AnimateChip(spritePool[i], i * delay));
        }
        
    }

    IEnumerator AnimateChip(RectTransform chip, float delay)
    {
        yield return new WaitForSeconds(delay);

        float value = 0f;
        float time = 0f;

        UnityEngine.UI.Image chipImage = chip.GetComponent<UnityEngine.UI.Image>();
        // Pooled chips keep their last position, scale and color, so each run resets them first.
        chip.position = fromPos;
        chip.localScale = StartScale;
        if(chipImage != null)
        {
            chipImage.color = StartColor;
        }

        
        
        if (useRandomChipPlacement)
        {
            // Adds a random offset in x and y between minus and plus RandomChipPlacementVector.x.
            chip.position += new Vector3(UnityEngine.Random.Range(-RandomChipPlacementVector.x, RandomChipPlacementVector.x), UnityEngine.Random.Range(-RandomChipPlacementVector.x, RandomChipPlacementVector.x), 0);
        }
        // The direction is measured from the jittered start, so every chip still heads toward the
        // same toPos.
        Vector3 offsetStartPosition = chip.position;
        Vector3 directionVec = ((toPos - offsetStartPosition));
        Vector3 scaleVec = EndScaling - StartScale;
        // colorChange holds per-channel end-minus-start differences, which can be negative.
        // ScaleColor adds a fraction of them back onto StartColor.
        Color colorChange = StartColor;
        colorChange.r = EndColor.r - StartColor.r;
        colorChange.g = EndColor.g - StartColor.g;
        colorChange.b = EndColor.b - StartColor.b;
        colorChange.a = EndColor.a - StartColor.a;

        if (!useUIEffect)
        {
            chip.gameObject.SetActive(true);
        }
        else
        {
            chip.GetComponent<UIEffect>().targetParticleSystem.Play(true);
        }
        
        //Update our position until we are done
        while (true)
        {
            time += Time.deltaTime;

            if (time < AnimationTime)
            {
                // Stop hides chips, so a Stop or a new Play ends a running animation here.
                if (chip.gameObject.activeInHierarchy == false)
                {
                    //we risk the chip stopping and never restarting if shown always
                    break;
                }

                // Normalised time from 0 up to just under 1 drives position, scale and color
                // together.
                value = CalculateProgress(time / AnimationTime); 

                chip.position = offsetStartPosition + ScaleVector(directionVec, value);
                chip.localScale = StartScale + ScaleVector(scaleVec, value);

                if (chipImage != null)
                {
                    chipImage.color = ScaleColor(StartColor, colorChange, value);
                }
            }
            else
            {
                // The last frame drawn comes just before AnimationTime, so the chip is hidden
                // without being set exactly to its end values.
                break;
            }
            yield return null;
        }
        if(!useUIEffect)
        {
            chip.gameObject.SetActive(false);
        }
        else
        {
            chip.GetComponent<UIEffect>().targetParticleSystem.Stop(true);
        }
        yield break;
    }
    /// <summary>
    /// Component-wise multiplication, giving the same result as vec * scalar.
    /// </summary>
    Vector3 ScaleVector(Vector3 vec, float scalar)
    {
        vec.x = vec.x * scalar;
        vec.y = vec.y * scalar;
        vec.z = vec.z * scalar;
        return vec;
    }
    /// <summary>
    /// Linear blend per channel: start plus the scalar fraction of the change.
    /// </summary>
    Color ScaleColor(Color startColor, Color colorChange, float scalar)
    {
        startColor.r = startColor.r + (colorChange.r * scalar);
        startColor.g = startColor.g + (colorChange.g * scalar);
        startColor.b = startColor.b + (colorChange.b * scalar);
        startColor.a = startColor.a + (colorChange.a * scalar);
        return startColor;
    }

    /// <summary>
    /// Ease-out curve 1 - (t - 1)^2. At t = 0.5 it returns 0.75, so chips cover three quarters of
    /// the path in half the time.
    /// </summary>
    float CalculateProgress(float input)
    {
        return 1f - (float)Math.Abs(Math.Pow((input - 1), (2)));
    }

    /// <summary>
    /// Hides every pool entry and moves it back to the origin. Play calls this first so a new burst
    /// begins from a reset pool.
    /// </summary>
    public void Stop()
    {
        for(int i = 0; i < spritePool.Length; i++)
        {
            if (!useUIEffect)
            {
                spritePool[i].gameObject.SetActive(false);
            }
            else
            {
                spritePool[i].GetComponent<UIEffect>().targetParticleSystem.Stop();
            }
            spritePool[i].transform.position = Vector3.zero;
            
        }
    }

    /// <summary>
    /// World positions are copied at Play time, so moving the transforms later does not change a
    /// burst already running.
    /// </summary>
    protected void SetPositions(Transform fromTrans, Transform toTrans)
    {
        fromPos = fromTrans.position;
        toPos = toTrans.position;
    }
}
