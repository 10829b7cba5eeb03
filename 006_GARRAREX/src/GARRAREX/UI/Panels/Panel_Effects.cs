/*
 * Plays reward "fly to counter" effects on a game-layer panel that is found or pushed once and
 * then cached statically. SpawnAward and SpawnAwardWithSprite each build an EffectSetup holding
 * the icon source and the caller's completion action, start SpawnAwardCoroutine and keep the setup
 * in m_EffectSetup. The coroutine may first load a WebP image, picks an icon count from the
 * amount, then spawns prefab instances one by one, each tweening from the start to the finish
 * position in panel-local space. Each icon's timer reports to a shared Task whose callback frees
 * the setup and runs the caller's action. SpawnXp separately tracks XP bubbles so they can be
 * forced to finish before the panel is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System;
using UnityEngine.UI;
using Cysharp.Text;
using GARRAREX.Data.Resources;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;
using GARRAREX.Utils;

namespace GARRAREX.UI.Panels
{
public class Panel_Effects : Panel
{
    public enum eSpawnType
    {
        XP,
        CROWNS,
        COINS,
        GEMS,
        MINIGAME,
        MINIGAME_XP,
        BOOST_TOKEN,
        SUPER_BOOST_TOKEN,
        CRAFT_COINS
    }
    
    /// <summary>
    /// Live XP bubbles from SpawnXp; each removes itself in its completion callback.
    /// </summary>
    private List<XpBubble> m_SpawnedXpObjects = new List<XpBubble>();
    
    [SerializeField] private GameObject m_crownPrefabVFX;
    [SerializeField] private GameObject m_coinPrefabVFX;
    [SerializeField] private GameObject m_gemPrefabVFX;
    [SerializeField] private GameObject m_xpCustomPrefabVFX;
    [SerializeField] private GameObject m_xpPrefabVFX;
    [SerializeField] private GameObject m_boostTokenPrefabVFX;
    [SerializeField] private GameObject m_superBoostTokenPrefabVFX;
    [SerializeField] private GameObject m_craftCoinPrefabVFX;
    [SerializeField] private Transform m_CoinTransform;
    [SerializeField] private Transform m_GemTransform;
    [SerializeField] private Transform m_XPTransform;
    [SerializeField] private Transform m_BoostTokenTransform;
    [SerializeField] private GameObject m_XpPrefab;
    [SerializeField] private RectTransform m_XpAnchor;
    
    /// <summary>
    /// Paired by index with SpawnCounts, so both arrays must keep the same length; see
    /// CalculateAmountToSpawn.
    /// </summary>
    private readonly int[] AmountBoundaries = new int[] { 10, 20, 50, 100, 500 };
    private readonly int[] SpawnCounts = new int[] { 1, 3, 5, 10, 20 };
    
    /// <summary>
    /// Awards still in flight; an entry is removed by the completion callback built in
    /// SpawnAwardCoroutine.
    /// </summary>
    private List<EffectSetup> m_EffectSetup = new List<EffectSetup>();

#region Init and Cleanup

    public override ePanelLocation PanelLocation { get { return ePanelLocation.Game; } }

    private static Panel_Effects m_Instance;
	/// <summary>
	/// Resolves lazily: an already active panel is reused, otherwise a new one is pushed, so
	/// relationships only matters on the first call that has to push. The result is cached until
	/// OnDestroy clears it.
	/// </summary>
	public static Panel_Effects Instance(PanelRelationships relationships = null)
    {
        if (m_Instance == null)
        {
            m_Instance = Services.UIManager.GetActive<Panel_Effects>();
            if (m_Instance == null)
            {
                m_Instance = Services.UIManager.Push<Panel_Effects>(relationships, eShowType.SHOW, eLetterboxStyle.NONE, "");
            }
        }
        return m_Instance;
    }

    protected override void OnBeforeDestroy()
    {
        base.OnBeforeDestroy();

        // Walks backwards because SpawnXp's completion callback removes its bubble from this list;
        // a removal during the loop then cannot skip an unvisited bubble.
        for(int i = m_SpawnedXpObjects.Count - 1; i >= 0; i--)
        {
            m_SpawnedXpObjects[i].ForceCallback();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the static cache makes the next Instance call look up or push a fresh panel
        // instead of returning a destroyed one.
        m_Instance = null;
    }

    void OnDisable()
    {
        // Stops every running award coroutine and frees its loaded sprite and texture when the
        // panel is disabled.
        for (int i = 0; i < m_EffectSetup.Count; i++)
        {
            m_EffectSetup[i].Cleanup(this);
        }
    }

    /// <summary>
    /// The GetLocal* helpers turn a target's world position into the local space of the given
    /// parent, which is the space SpawnEffect uses for start and finish positions when the parent
    /// is this panel's transform.
    /// </summary>
    public Vector3 GetLocalCoinPosition(Transform parent)
    {
        return parent.InverseTransformPoint(m_CoinTransform.position);
    }
    public Vector3 GetLocalGemPosition(Transform parent)
    {
        return parent.InverseTransformPoint(m_GemTransform.position);
    }
    public Vector3 GetLocalXPPosition(Transform parent)
    {
        return parent.InverseTransformPoint(m_XPTransform.position);
    }
    public Vector3 GetLocalBoostTokenPosition(Transform parent)
    {
        return parent.InverseTransformPoint(m_BoostTokenTransform.position);
    }
    public Vector3 GetLocalScreenPosition(Transform parent, Vector3 pos)
    {
        return parent.InverseTransformPoint(pos);
    }

#endregion

    public void SpawnAward(int amount, eSpawnType type, Vector3 startPosition, Vector3 finishPosition, 
        Panel_UIScore uiScore = null, string customImageURL = "", bool playAudio = true, Action onComplete = null)
    {
        EffectSetup setup = new EffectSetup();

        if (!string.IsNullOrEmpty(customImageURL))
        {
            if (customImageURL.StartsWith("local://") || customImageURL.StartsWith("sprite://"))
            {
                if (customImageURL.StartsWith("local://"))
                {
                    customImageURL = customImageURL.Substring("local://".Length);
                }
                else if (customImageURL.StartsWith("sprite://"))
                {
                    customImageURL = customImageURL.Substring("sprite://".Length);
                }

                var image = SpriteAtlasService.GetSpriteByPath(customImageURL);

                // A missing atlas sprite returns before the animation starts, so no icons spawn
                // and onComplete is invoked at once.
                if (image == null)
                {
                    LogService.LogError("SpawnAward - Sprite not found for 'customImageURl': " + customImageURL);
                    onComplete.AttemptInvoke();
                    return;
                }

                setup.OverrideSprite = image;
            }
            else
            {
                setup.SetupWebPImage(customImageURL);
            }
        }

        setup.OnComplete = onComplete;
        // The setup is added to m_EffectSetup only after StartCoroutine returns, and m_Running
        // holds the handle that Cleanup uses to stop it.
        setup.m_Running = StartCoroutine( SpawnAwardCoroutine(amount, type, startPosition, finishPosition, uiScore, setup, playAudio));
        m_EffectSetup.Add(setup);
    }

    /// <summary>
    /// Same flow as SpawnAward, but the icon comes straight from overrideIcon; a null overrideIcon
    /// leaves the prefab's own sprite.
    /// </summary>
    public void SpawnAwardWithSprite(int amount, eSpawnType type, Vector3 startPosition, Vector3 destinationPosition, 
        Panel_UIScore uiScore = null, Sprite overrideIcon = null, bool playAudio = true, Action onComplete = null)
    {
        EffectSetup setup = new EffectSetup();
        setup.OnComplete = onComplete;
        setup.OverrideSprite = overrideIcon;

        setup.m_Running = StartCoroutine(SpawnAwardCoroutine(amount, type, startPosition, destinationPosition, uiScore, setup, playAudio));
        m_EffectSetup.Add(setup);
    }
    
    /// <summary>
    /// Per-award state shared by the spawn coroutine, its icons and the completion callback;
    /// Cleanup may run more than once, since each step checks for null before releasing.
    /// </summary>
    private class EffectSetup
    {
        public WebPImage m_CustomImage;
        public Sprite m_CustomSprite;
        public Coroutine m_Running;
        public Sprite OverrideSprite;
        public Action OnComplete;
        
        public void Cleanup(Panel_Effects panel)
        {
            if (m_Running != null)
            {
                panel.StopCoroutine(m_Running);
            }

            DisposeImage();
        }

        void DisposeImage()
        {
            if (m_CustomSprite != null)
            {
                Destroy(m_CustomSprite);
                m_CustomSprite = null;
            }

            if (m_CustomImage != null)
            {
                m_CustomImage.DisposeTexture();
                m_CustomImage = null;
            }
        }

        public void SetupWebPImage(string customImageURL)
        {
            if (!string.IsNullOrEmpty(customImageURL))
            {
                m_CustomImage = new WebPImage(customImageURL);
            }
        }

        public IEnumerator LoadWebPImage()
        {
            bool imageLoaded = false;

            // Requests a half-scale, reduced colour range decode before loading starts.
            m_CustomImage.Options.SetScaleHint(ImageOptions.Scale.HALF)
                .SetColorRangeHint(ImageOptions.ColorRange.REDUCED);

            m_CustomImage.LoadImage(
            (success, webImage) =>
            {
                if (!success)
                {
                    // On failure both image fields end up null, so SpawnEffect keeps each prefab's
                    // default sprite.
                    DisposeImage();
                }
                else
                {
                    // m_CustomImage may already be null if Cleanup ran while the download was
                    // pending; no sprite is built then.
                    if (m_CustomImage != null)
                    {
                        if (m_CustomSprite != null)
                        {
                            Destroy(m_CustomSprite);
                        }
                        // Builds a sprite covering the whole texture with a centred pivot,
                        // replacing any earlier sprite first.
                        m_CustomSprite = Sprite.Create(m_CustomImage.Texture, new Rect(0, 0, m_CustomImage.Texture.width, m_CustomImage.Texture.height),
                            new Vector2(0.5f, 0.5f));
                    }
                }
                imageLoaded = true;

            });

            WaitForFixedUpdate loadInstruction = new WaitForFixedUpdate();
            // Polls once per physics step until the load callback fires, whether or not it
            // succeeded.
            while (!imageLoaded)
            {
                yield return loadInstruction;
            }
        }
    }

    IEnumerator SpawnAwardCoroutine(int amount, eSpawnType type, Vector3 sPos, Vector3 fPos, 
        Panel_UIScore uiScore, EffectSetup setup, bool playAudio)
    {
        if (setup.m_CustomImage != null)
        {
            yield return setup.LoadWebPImage();
        }

        // When start and finish coincide this is the zero vector, and SpawnEffect's random
        // component alone sets the launch direction.
        Vector3 direction =  (fPos - sPos).normalized;

        int total = CalculateAmountToSpawn(amount);

        if (playAudio)
        {
            PlayAudioStart(type);
        }

        // XP splits the amount across icons while other types label with the full amount. Example:
        // XP 37 gives total 5 and 7 per icon, so the label is "+ 7 Xp"; COINS 37 gives "+ 37".
        int iterationAmount = type == eSpawnType.XP || type == eSpawnType.MINIGAME_XP ? (amount / total) : amount;
        
        StringBuilder sb = new StringBuilder();

        // Negative amounts get no "+ " prefix because their ToString already starts with a minus
        // sign.
        if (iterationAmount >= 0)
        {
            sb.Append("+ ");
        }

        sb.Append(iterationAmount.ToString());

        if (type == eSpawnType.XP || type == eSpawnType.MINIGAME_XP)
        {
            sb.Append(" Xp");
        }

        string baseText = sb.ToString();

        if (uiScore != null)
        {
            uiScore.StartGlowAnimation();
        }
        
        Action callback = () =>
        {
            setup.Cleanup(this);
            m_EffectSetup.Remove(setup);
            setup.OnComplete.AttemptInvoke();
        };
        
        // Only XP spawns one more icon for what the even split leaves over.
        int remaining = (type == eSpawnType.XP || type == eSpawnType.MINIGAME_XP) ? amount % total : 0;
        // The count must match the SpawnEffect calls below, each of which wires its icon's timer
        // to task.Increment, so the extra leftover icon is counted here too.
        Task task = new Task(total + (remaining > 0 ? 1 : 0), callback);

        for ( int i = 0; i < total; ++i )
        {
            string spawnText = null;
            // XP labels every icon; other types label only the last one, so a single number
            // appears per award.
            if (type == eSpawnType.XP || type == eSpawnType.MINIGAME_XP || i == total - 1)
            {
                spawnText = baseText;
            }
            // Waiting on each SpawnEffect staggers the icons by its short delay instead of
            // launching them all in one frame.
            yield return SpawnEffect( task, direction, type, sPos, fPos, setup, spawnText );
        }

        if (remaining > 0)
        {
            // For XP 37 this is "+2Xp", carried by a sixth icon.
            string remainingText = "+" + remaining + "Xp";
            yield return SpawnEffect( task, direction, type, sPos, fPos, setup, remainingText );
        }

        // Finish audio plays once the last icon has been launched, not when icons reach the
        // target.
        if (playAudio)
        {
            PlayAudioFinish(type);
        }
    }

    IEnumerator SpawnEffect( Task task, Vector3 lDirection, eSpawnType type, Vector3 sPos, Vector3 fPos, EffectSetup setup, string text = null )
    {
        // Parented to the panel, so sPos and fPos are local to this panel.
        GameObject lGo = Instantiate( GetSpawnPrefab( type ), transform );
        lGo.transform.localScale = Vector3.one;
        lGo.transform.localPosition = sPos;

        if (setup.m_CustomSprite != null)
        {
            lGo.GetComponentInChildren<Image>(true).sprite = setup.m_CustomSprite;
        }

        // Applied after the downloaded sprite, so an override wins when both are present.
        if (setup.OverrideSprite != null)
        {
            lGo.GetComponentInChildren<Image>(true).sprite = setup.OverrideSprite;
        }

        TimedMonoObject lTimed = lGo.GetComponent<TimedMonoObject>();
        lTimed.OnComplete = task.Increment;
        // Each icon reports to the shared Task through its TimedMonoObject with a two-second
        // lifetime.
        lTimed.TimeToLive = 2;

        Vector3 lVelocity = lDirection;

        // Minigame icons take a wide random sideways spread at higher speed (1000 to 1250); other
        // types dip downward by a random amount at 800 to 1000.
        if ( type == eSpawnType.MINIGAME )
        {
            lVelocity.x = UnityEngine.Random.Range( -5f, 5f );
            lVelocity = lVelocity.normalized * UnityEngine.Random.Range( 1000f, 1250f );
        }
        else
        {
            lVelocity.y = UnityEngine.Random.Range( -2f, 0f );
            lVelocity = lVelocity.normalized * UnityEngine.Random.Range( 800f, 1000f );
        }

        if (text != null)
        {
            // Labels are only filled when the prefab holds a GARRAREXTextMeshProUGUI; the search
            // includes inactive children, which is why it is switched on here.
            var textMesh = lGo.GetComponentInChildren<GARRAREXTextMeshProUGUI>(true);
            if (textMesh != null)
            {
                textMesh.gameObject.SetActive(true);
                textMesh.text = text;
            }
        }

        yield return new WaitForSeconds( 0.01f );

        TweenVelocity.Begin( lGo, fPos, lVelocity );
    }

    GameObject GetSpawnPrefab( eSpawnType type )
    {
        // COINS and MINIGAME have no case and fall through to the coin prefab; XP and MINIGAME_XP
        // use different XP prefabs.
        switch ( type )
        {
            case eSpawnType.CROWNS:
            {
                return m_crownPrefabVFX;
            }
            case eSpawnType.GEMS:
            {
                return m_gemPrefabVFX;
            }
            case eSpawnType.XP:
            {
                return m_xpCustomPrefabVFX;
            }
            case eSpawnType.MINIGAME_XP:
            {
                return m_xpPrefabVFX;
            }
            case eSpawnType.BOOST_TOKEN:
            {
                return m_boostTokenPrefabVFX;
            }
            case eSpawnType.SUPER_BOOST_TOKEN:
            {
                return m_superBoostTokenPrefabVFX;
            }
            case eSpawnType.CRAFT_COINS:
            {
                return m_craftCoinPrefabVFX;
            }
        }

        return m_coinPrefabVFX;
    }

    void PlayAudioStart( eSpawnType type )
    {
        // Only COINS and MINIGAME have start sounds; other types play silently even when playAudio
        // is set.
        switch ( type )
        {
            case eSpawnType.COINS:
            {
                Services.SFXManager.PlaySound( SFXManager.eButtonType.TypeSound );
                break;
            }
            case eSpawnType.MINIGAME:
            {
                Services.SFXManager.PlaySound( SFXManager.eButtonType.WhooshIn );
                break;
            }
        }
    }

    void PlayAudioFinish( eSpawnType type )
    {
        switch ( type )
        {
            case eSpawnType.COINS:
            case eSpawnType.MINIGAME:
            {
                Services.SFXManager.PlaySound( SFXManager.eButtonType.BuxGiven );
                break;
            }
        }
    }

    /// <summary>
    /// Returns the spawn count for the first boundary at or above earnt, falling back to the last
    /// entry. Examples: 30 stops at 50 and gives 5; 600 passes every boundary and gives 20; 0 or
    /// negative gives 1.
    /// </summary>
    int CalculateAmountToSpawn(int earnt)
    {
        int boundary = 0;

        for (int i = 0; i < AmountBoundaries.Length; ++i)
        {
            boundary = i;
            if (AmountBoundaries[i] >= earnt)
            {
                break;
            }
        }

        return SpawnCounts[boundary];
    }

    public void SpawnXp(int amount, Action callback = null)
    {
        GameObject xpGo = Instantiate(m_XpPrefab, this.transform);
        XpBubble xpBubble = xpGo.GetComponent<XpBubble>();
        m_SpawnedXpObjects.Add(xpBubble);
        // The bubble starts at the panel origin and heads for the anchor's local position; on
        // completion it leaves the tracking list, is destroyed and then runs the caller's
        // callback.
        xpBubble.Initialise(amount, Vector2.zero, m_XpAnchor.transform.localPosition, () =>
        {
            m_SpawnedXpObjects.Remove(xpBubble);
            Destroy(xpGo);
            callback.AttemptInvoke();
        });
    }

    /// <summary>
    /// Reports true when no tracked bubble is still alive; destroyed Unity objects compare equal to
    /// null, so stale entries don't block.
    /// </summary>
    public bool AttemptTidyAfterXp()
    {
        if (m_SpawnedXpObjects.Count == 0)
        {
            return true;
        }

        for (int i = 0; i < m_SpawnedXpObjects.Count; i++)
        {
            if (m_SpawnedXpObjects[i] != null)
            {
                return false;
            }
        }

        return true;
    }
}
}
