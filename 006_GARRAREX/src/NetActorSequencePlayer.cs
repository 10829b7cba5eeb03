/*
 * Builds and plays animated shop-item previews from scripted actor message sequences, with a plain
 * model load as the alternative path. CreateShopItem looks the item up; items with ShopData go to
 * ProcessNetActors, which parses "preview_sequences" into SequenceInfo entries, stamps each action
 * with a uid and plays sequence 0. Other items load a single model that goes straight to the
 * callback. PlaySequence feeds messages to the shared NetActorSystem, waits for actors, parents
 * them under an "Actors" root and fits the item viewer. Cleanup cancels pending requests, stops
 * both coroutines and destroys that root; SequenceButtonPressed runs it before switching sequence.
 */
using Norravik.Smartfox.Networking;
using BestHTTP;
using Cysharp.Text;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Containers;
using GARRAREX.GamesFramework;
using static GARRAREX.GolemService;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetBundle = UnityEngine.AssetBundle;
using AssetBundleRequest = GARRAREX.GolemService.AssetBundleRequest;
using GFModelLoader = GARRAREX.GamesFramework.GFModelLoader;

public class NetActorSequencePlayer : MonoBehaviour
{
    /// <summary>
    /// One parsed entry of "preview_sequences": CreateMessages are the raw "create_actors" messages
    /// sent once, CreateActions are built "data_actors" messages that replay each actor's first
    /// actions on every loop pass, DataActions are sent on every pass, and ActorIds lists the
    /// actors created with actions.
    /// </summary>
    public class SequenceInfo
    {
        public bool Loop;
        /// <summary>
        /// Null when the entry has no usable "preview_bounds"; PlaySequence then falls back to
        /// m_DefaultBounds.
        /// </summary>
        public Bounds? Bounds;
        public List< Dictionary< string, object >> CreateActions;
        public List< Dictionary< string, object >> DataActions;
        public List< Dictionary< string, object >> CreateMessages;
        public List< string > ActorIds;
    }

    /// <summary>
    /// -1 means nothing is playing; SequenceButtonPressed compares against it so pressing the
    /// current index again does nothing.
    /// </summary>
    private int m_CurrentSequenceIndex = -1;
    private NetActorSystem m_NetActorSystem;
    private Transform m_ActorsTransform;
    /// <summary>
    /// Kept, like the field below, so Cleanup can stop the coroutine by reference.
    /// </summary>
    private IEnumerator m_PlaySequenceCoroutine;
    private IEnumerator m_ProcessNetActorsCoroutine;
    private List< SequenceInfo > m_SequenceInfos;
    private Bounds? m_DefaultBounds;
    /// <summary>
    /// One cached instance reused as the one-second pause between loop passes.
    /// </summary>
    private WaitForSeconds m_WaitForSeconds = new WaitForSeconds( 1.0f );

    #region Future Variables
    /// <summary>
    /// Pending requests are stored so Cleanup can cancel them before their callbacks run.
    /// </summary>
    private Future< Pair< GFModel, GolemItem >> m_GFModelLoaderRequest;
    private Future< GolemItem > m_GolemLookupRequest;
    #endregion // Future Variables
    #region Properties

    public List< SequenceInfo > SequenceInfos
    {
        get { return m_SequenceInfos; }
    }

    public NetActorSystem NetActorSystem
    {
        get { return m_NetActorSystem; }
    }
    #endregion // Properties
    #region MonoBehaviour

    private void Awake() { m_NetActorSystem = new NetActorSystem( transform ); m_SequenceInfos = new List< SequenceInfo >(); }

    private void OnDestroy() { Cleanup(); }
    #endregion // MonoBehaviour
    #region Public Methods

    /// <summary>
    /// Each step is null-guarded and clears its field, so repeated calls (OnDestroy,
    /// SequenceButtonPressed) do no double work.
    /// </summary>
    public void Cleanup()
    {
        m_CurrentSequenceIndex = -1;
        if ( m_GolemLookupRequest != null )
        {
            m_GolemLookupRequest.AttemptCancel();
            m_GolemLookupRequest = null;
        }

        if ( m_GFModelLoaderRequest != null )
        {
            m_GFModelLoaderRequest.AttemptCancel();
            m_GFModelLoaderRequest = null;
        }

        if ( m_PlaySequenceCoroutine != null )
        {
            StopCoroutine( m_PlaySequenceCoroutine );
            m_PlaySequenceCoroutine = null;
        }

        if ( m_ProcessNetActorsCoroutine != null )
        {
            StopCoroutine( m_ProcessNetActorsCoroutine );
            m_ProcessNetActorsCoroutine = null;
        }

        if ( m_ActorsTransform != null )
        {
            Destroy( m_ActorsTransform.gameObject );
            m_ActorsTransform = null;
        }

        // ProcessNetActors calls OnConnect again before the next parse.
        if ( m_NetActorSystem != null ) { m_NetActorSystem.OnDisconnect(); }
    }
    public void CreateShopItem( IInventoryItem item, Action< GameObject > callback )
    {
        // A null item logs and never invokes the callback.
        if ( item != null )
            m_GolemLookupRequest = Services.Golem.LookUp( item.ID, future => {
                OnGolemLookup( item, future, callback );
            } );
        else
            LogService.LogError( $"Could not create shop item: shop item is null" );
    }

    private void OnGolemLookup( IInventoryItem item, Future< GolemItem > future, Action< GameObject > callback )
    {
        if ( future.IsSuccess )
        {
            GolemItem success = future.Get();
            // Items with ShopData take the actor-sequence route; anything else falls back to
            // loading one model.
            if ( success != null && success.ShopData != null )
            {
                m_ProcessNetActorsCoroutine = ProcessNetActors( item, success, callback );
                StartCoroutine( m_ProcessNetActorsCoroutine );
            }
            else
            {
                // Clears leftovers from a previous item so SequenceInfos reports no sequences for
                // a plain model.
                m_DefaultBounds = null;
                m_SequenceInfos.Clear();
                m_GFModelLoaderRequest = Services.GFModelLoader.LoadFromInventoryItem( item, GFModelLoader.ProxyType.Shop, ( golemPair ) => {
                    OnGolemItemLoaded( golemPair, callback );
                } );
            }
        }
        else
        {
            // The callback is not invoked on a failed lookup.
            LogService.LogError( $"Failed to look up golem item: shop item \"{item.ID}\"" );
        }
    }

    /// <summary>
    /// The callback always runs: with the model parented under this transform on success, or with
    /// null after logging the failure.
    /// </summary>
    private void OnGolemItemLoaded( Future< Pair< GFModel, GolemItem >> future, Action< GameObject > callback )
    {
        GameObject model = null;
        if ( future.IsSuccess )
        {
            model = future.Get().Item1.gameObject;
            model.transform.SetParent( transform );
        }
        else
        {
            LogService.LogError( future.GetFailure() );
        }

        callback.AttemptInvoke( model );
    }

    /// <summary>
    /// Any missing required key ("sequence_data", "r" or "actor_id") ends the coroutine via yield
    /// break before PlaySequence, so nothing plays and the callback is never invoked; sequences
    /// already parsed stay in m_SequenceInfos.
    /// </summary>
    private IEnumerator ProcessNetActors( IInventoryItem item, GolemItem golemItem, Action< GameObject > callback )
    {
        m_NetActorSystem.OnConnect();
        // Item-level bounds act as the fallback for sequences without their own.
        m_DefaultBounds = GetValidBoundsData( golemItem.ShopData );
        m_SequenceInfos.Clear();
        // Without "preview_sequences" the coroutine simply ends and nothing plays.
        if ( golemItem.ShopData.GetValidEntry( "preview_sequences", out Dictionary< string, object >[] loopSequences ) )
        {
            foreach ( Dictionary< string, object > loopSequence in loopSequences )
            {
                if ( !loopSequence.GetValidEntry( "sequence_data", out Dictionary< string, object >[] sequenceData ) )
                {
                    LogService.LogError( $"Could not process sequence data for net actor \"{item.ID}\" as there was no \"sequence_data\" key specificed!" );
                    yield break;
                }

                loopSequence.GetValidEntry( "loop", out bool loop, false );
                // Insert position in CreateActions; it starts at 0 and grows after each insert, so
                // replay messages keep the order actors were met.
                int moveToBeginning = 0;
                SequenceInfo sequenceInfo = new SequenceInfo();
                sequenceInfo.Loop = loop;
                sequenceInfo.Bounds = GetValidBoundsData( loopSequence );
                sequenceInfo.CreateActions = new List< Dictionary< string, object >>();
                sequenceInfo.DataActions = new List< Dictionary< string, object >>();
                sequenceInfo.CreateMessages = new List< Dictionary< string, object >>();
                sequenceInfo.ActorIds = new List< string >();

                foreach ( Dictionary< string, object > sequence in sequenceData )
                {
                    if ( !sequence.GetValidEntry( "r", out string action ) )
                    {
                        LogService.LogError( $"Could not process message for net actor \"{item.ID}\" as there was no \"r\" key specificed!" );
                        yield break;
                    }

                    if ( sequence.GetValidEntry( "actor_data", out Dictionary< string, object >[] actorDatas ) )
                    {
                        // Reset per message, so only the first actor with actions in each
                        // "create_actors" message gets the debug_info action.
                        bool addedDebugData = false;
                        foreach ( Dictionary< string, object > actorData in actorDatas )
                        {
                            if ( !actorData.GetValidEntry( "actor_id", out string actorID ) )
                            {
                                LogService.LogError( $"Could not process create actor message for net actor \"{item.ID}\" as there was no \"actor_id\" key specificed!" );
                                yield break;
                            }

                            if ( actorData.GetValidEntry( "actions", out Dictionary< string, object >[] actorActions ) )
                            {
                                // Only "create_actors" actors that have an "actions" array are
                                // recorded; an actor without actions is not waited on or reset
                                // later.
                                if ( action == "create_actors" )
                                {
                                    sequenceInfo.ActorIds.Add( actorID );
                                    // For ID "abc", Name "Hat" and VersionID 3 this gives
                                    // "abc-Hat/3".
                                    string info = $"{item.ID}" + "-" + $"{item.Name}" + "/" + $"{golemItem.VersionID}";
                                    if ( !addedDebugData )
                                    {
                                        Dictionary< string, object > debugContent = new Dictionary< string, object >()
                                        {
                                            { "a", "debug_info" },
                                            {
                                                "p", new Dictionary< string, object >()
                                                {
                                                    { "info", info }
                                                }
                                            }
                                        };

                                        // The debug action is prepended on a copy, then written
                                        // back into actorData, so both the raw create message and
                                        // the replay message below carry it.
                                        List< Dictionary< string, object >> newActions = new List< Dictionary< string, object >>( actorActions );
                                        newActions.Insert( 0, debugContent );
                                        actorData[ "actions" ] = actorActions = newActions.ToArray();
                                        addedDebugData = true;
                                    }

                                    // Wraps this actor's create actions as a "data_actors" message
                                    // so a looping sequence can resend them at the start of each
                                    // pass.
                                    Dictionary< string, object > createMessage = new Dictionary< string, object >()
                                    {
                                        { "r", "data_actors" },
                                        {
                                            "actor_data", new Dictionary< string, object >[]
                                            {
                                                new Dictionary< string, object >()
                                                {
                                                    { "actor_id", actorID }, { "actions", actorActions }
                                                }
                                            }
                                        }
                                    };

                                    sequenceInfo.CreateActions.Insert( moveToBeginning, createMessage );
                                    moveToBeginning++;

                                    // Values in "resource_bundles" whose parsed bundle id
                                    // golemItem knows get the bundle's URI stored under its
                                    // BundleID; matches are collected first because writing to a
                                    // Dictionary while enumerating it throws.
                                    if ( actorData.GetValidEntry( "preload", out Dictionary< string, object > preload ) )
                                    {
                                        if ( preload.GetValidEntry( "resource_bundles", out Dictionary< string, object > items ) )
                                        {
                                            List< GolemItemBundle > bundles = new List< GolemItemBundle >();
                                            foreach ( KeyValuePair< string, object > entry in items )
                                            {
                                                if ( entry.Value is string itemValue && !string.IsNullOrEmpty( itemValue ) )
                                                {
                                                    string bundleId = GFModelLoader.ParseResURL( itemValue ).Item1;
                                                    if ( bundleId != null && golemItem.TryGetBundle( bundleId, out GolemItemBundle bundle ) ) { bundles.Add( bundle ); }
                                                }
                                            }

                                            for ( int i = 0; i < bundles.Count; i++ )
                                            {
                                                GolemItemBundle bundle = bundles[ i ];
                                                items[ bundle.BundleID ] = bundle.URI;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The raw message is stored after the in-place edits above; other "r" values
                    // are dropped.
                    switch ( action )
                    {
                        case "create_actors":
                        {
                            sequenceInfo.CreateMessages.Add( sequence );
                        }

                        break;
                        case "data_actors":
                        {
                            sequenceInfo.DataActions.Add( sequence );
                        }

                        break;
                    }
                }

                m_SequenceInfos.Add( sequenceInfo );
                // One counter runs across CreateActions and then DataActions of this sequence:
                // create actions with 2 and 1 actions get uids 0, 1, 2, and the first data action
                // gets 3. It restarts at 0 for each sequence.
                int uid = 0;
                foreach ( Dictionary< string, object > createAction in sequenceInfo.CreateActions )
                {
                    if ( createAction.GetValidEntry( "actor_data", out Dictionary< string, object >[] createCreateActorData ) )
                    {
                        foreach ( Dictionary< string, object > createCreateActorDataInner in createCreateActorData )
                        {
                            if ( createCreateActorDataInner.GetValidEntry( "actions", out Dictionary< string, object >[] createCreateActions ) )
                            {
                                foreach ( Dictionary< string, object > createCreateAction in createCreateActions )
                                {
                                    createCreateAction[ "uid" ] = uid++;
                                }
                            }
                        }
                    }
                }

                foreach ( Dictionary< string, object > dataAction in sequenceInfo.DataActions )
                {
                    if ( dataAction.GetValidEntry( "actor_data", out Dictionary< string, object >[] dataCreateActorData ) )
                    {
                        foreach ( Dictionary< string, object > dataCreateActorDataInner in dataCreateActorData )
                        {
                            if ( dataCreateActorDataInner.GetValidEntry( "actions", out Dictionary< string, object >[] dataCreateActions ) )
                            {
                                foreach ( Dictionary< string, object > dataCreateAction in dataCreateActions )
                                {
                                    dataCreateAction[ "uid" ] = uid++;
                                }
                            }
                        }
                    }
                }
            }

            if ( m_SequenceInfos.Count > 0 )
            {
                // Runs the first sequence nested in this coroutine and passes the callback
                // through, so the caller receives the actors root.
                yield return PlaySequence( 0, callback );
            }
            else
            {
                LogService.LogError( $"No sequence infos were created, ensure the sequence data is correct!" );
            }
        }
    }

    /// <summary>
    /// Returns null when "preview_bounds" is absent or its size is the zero vector; the center is
    /// used as read.
    /// </summary>
    private Bounds? GetValidBoundsData( Dictionary< string, object > data )
    {
        if ( !data.GetValidEntry( "preview_bounds", out Dictionary< string, object > boundsData ) )
        {
            LogService.Log( "No 'bounds' data found." );
            return null;
        }

        Vector3 center = LifeClient.GetVector3( boundsData[ "center" ] );
        Vector3 size = LifeClient.GetVector3( boundsData[ "size" ] );
        if ( size == Vector3.zero )
        {
            LogService.LogError( "Could not find float array named 'size' in 'bounds' map or all components are zero or it doesn't have 3 values." );
            return null;
        }

        return new Bounds( center, size );
    }

    /// <summary>
    /// The index must lie within SequenceInfos, or the list indexer in PlaySequence throws; the new
    /// sequence plays with no callback.
    /// </summary>
    public void SequenceButtonPressed( int index )
    {
        if ( index != m_CurrentSequenceIndex )
        {
            Cleanup();
            m_PlaySequenceCoroutine = PlaySequence( index );
            StartCoroutine( m_PlaySequenceCoroutine );
        }
    }

    private IEnumerator PlaySequence( int index, Action< GameObject > postCreateCallback = null )
    {
        // Recreated on demand because Cleanup destroys the root.
        if ( m_ActorsTransform == null )
        {
            m_ActorsTransform = new GameObject( "Actors" ).transform;
            m_ActorsTransform.SetParent( transform );
        }

        // Set first so SequenceButtonPressed treats this index as current.
        m_CurrentSequenceIndex = index;
        SequenceInfo sequenceInfo = m_SequenceInfos[ m_CurrentSequenceIndex ];
        m_NetActorSystem.Debug = Services.LifeClient.IsDebugInfoEnabled;
        m_NetActorSystem.ForceShowDebugLabel = m_NetActorSystem.Debug;
        foreach ( var createMessage in sequenceInfo.CreateMessages )
        {
            m_NetActorSystem.OnMessageRecieved( createMessage );
        }

        m_ActorsTransform.LocalReset();
        foreach ( var actorId in sequenceInfo.ActorIds )
        {
            NetActor actor = m_NetActorSystem.GetActor( actorId );
            if ( actor != null )
            {
                // Waits frame by frame; an actor that never initializes holds the coroutine here,
                // and actors that GetActor does not return are skipped.
                while ( !actor.HasInitialized )
                {
                    yield return null;
                }

                actor.transform.SetParent( m_ActorsTransform );
            }
        }

        // Invoked only after every found actor has been reparented under the root.
        postCreateCallback.AttemptInvoke( m_ActorsTransform.gameObject );
        Services.Main.ItemViewer.AssignItem( m_ActorsTransform.gameObject, true );
        Services.Main.ItemViewer.UnscaleToFit();
        // A sequence's own bounds win over the item default; both may be null.
        Services.Main.ItemViewer.ScaleToFitBoundsGolem( sequenceInfo.Bounds ?? m_DefaultBounds );
        Services.Main.ItemViewer.RecentreItem();
        Services.Main.ItemViewer.GenerateVertexAlphaFloor( sequenceInfo.Bounds ?? m_DefaultBounds );
        Services.Main.ItemViewer.AlignGrid();
        // Non-looping sequences send their data messages once. Looping ones, on each pass, wait
        // until every actor has no pending actions, reset last action IDs, pause one second,
        // resend the CreateActions replays, refit the viewer and send the data again, until
        // Cleanup stops the coroutine.
        do
        {
            foreach ( var dataMessage in sequenceInfo.DataActions )
            {
                m_NetActorSystem.OnMessageRecieved( dataMessage );
            }

            if ( sequenceInfo.Loop )
            {
                foreach ( var actorId in sequenceInfo.ActorIds )
                {
                    NetActor actor = m_NetActorSystem.GetActor( actorId );
                    if ( actor != null )
                    {
                        while ( actor.HasPendingActions )
                        {
                            yield return null;
                        }
                    }
                }

                foreach ( var actorId in sequenceInfo.ActorIds )
                {
                    NetActor actor = m_NetActorSystem.GetActor( actorId );
                    if ( actor != null )
                    {
                        actor.ResetLastActionIDs();
                    }
                }

                yield return m_WaitForSeconds;
                Services.Main.ItemViewer.UnscaleToFit();
                foreach ( var createMessage in sequenceInfo.CreateActions )
                {
                    m_NetActorSystem.OnMessageRecieved( createMessage );
                }

                Services.Main.ItemViewer.ScaleToFitBoundsGolem( sequenceInfo.Bounds ?? m_DefaultBounds );
                Services.Main.ItemViewer.RecentreItem();
            }
        } while ( sequenceInfo.Loop );
    }
    #endregion // Public Methods
}
