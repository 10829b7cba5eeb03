using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Chat.Api.Pub;
using LibChat.API.Interfaces;
using LibChat.Caching;
using LibChat.Exceptions;
using LibChat.Extensions;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using ThirdParty.LibChat.API.Events.EventTypes.Events;
using Thread = LibChat.API.Thread;

namespace LibChat.API;
/// <summary>
/// Merges incoming messages into Messages, sorted by tsn. Primary messages wait in
/// _primaryMessageBuffer and updates wait in _secondaryMessagesBuffer. Both are applied together in
/// FlushPrimaryMessageBuffer, so one fetched batch shows up all at once.
/// </summary>
[Serializable]
public class ThreadHistory
{
    private Thread? _thread;
    private Logging? _logger;
    
    private ThreadHistoryFetcher? _threadHistoryFetcher;
    private ThreadMessageDispatcher? _messageDispatcher;
    private MissingTsnFetcher? _missingTsnFetcher;
    private ThreadRoster? _threadRoster;
    
    private ChatCacheProvider? _cacheProvider;
    public bool InvokeDeliveryEvent { get; set; }

    private readonly SortedDictionary<long, Message> _messageOutsideRequestedRange = new();

    /// <summary>
    /// Keyed by tsn. Holds primary messages and Delayed placeholders until a flush copies them into
    /// Messages and clears the buffer.
    /// </summary>
    public readonly ConcurrentDictionary<long, Message> _primaryMessageBuffer = new();

    /// <summary>
    /// Keyed by the update's own tsn, so one update is queued only once per flush. It is always
    /// emptied on flush, whether or not the update found its target.
    /// </summary>
    private readonly Dictionary<long, SecondaryMessage> _secondaryMessagesBuffer = new();
    
    private readonly HashSet<long> _delayedMessageBuffer = new();
    
    /// <summary>
    /// Holds only tracking ids of Normal messages. A later message carrying one of these ids is
    /// treated as our own send coming back from the server.
    /// </summary>
    private HashSet<string> _trackingIds { get; set; } = new ();
    
    //Auto property that is initialized
    [JsonIgnore]
    public SortedDictionary<long, Message> Messages { get; private set;} = new ();

    [JsonIgnore] 
    private readonly Dictionary<long, CancellationTokenSource> _delayedMessageCts = new();

    //This data structure stores the updates (SecondaryMessages) that are coming in before the original message.
    //For Example, if the original tsn is 1 and the update is 20, then the list will have a list with the tsn being = 1 
    //and every update that comes in with a target of 1 is added to this list. Then when the message comes in with the tsn of 1
    //we add the lists to the message itself.
    [JsonIgnore]
    private readonly Dictionary<long, List<SecondaryMessage>> _pendingUpdates = new();
    /// <summary>
    /// The fetcher sets this to the request limit, and NotEnoughPrimaryMessagesReceived decrements
    /// it. -1 means no request has set it yet.
    /// </summary>
    public int HistoryGetRemainingCount = -1;
    //This will asimilate the message based on its type into our ThreadHistory class
    internal async Task<bool> AssimilateMessage(BaseMessage baseMessage, bool lastMessage)
    {
        //Extracting this wierd logic into variables
        var wasMessageSentBySelf = baseMessage.TrackingId != null && _trackingIds.Contains(baseMessage.TrackingId);
        var isFutureMessage = false;
        // isFutureMessage is computed only for our own messages. It is true when the tsn is above
        // every tsn in the buffer and in Messages.
        if (wasMessageSentBySelf)
        {
            isFutureMessage = baseMessage.Tsn > MaxTsnOwned();
        }
        if (wasMessageSentBySelf && isFutureMessage)
        {
            //once this gets finished before we get the message that we've sent we are gonna hide that message and record it in the primary message buffer
            baseMessage.MessageType = MessageType.Skip;
            _primaryMessageBuffer.TryAdd(baseMessage.Tsn, baseMessage as Message);
        }

        // Once true, this stays true here. Only the placeholder types Delayed and Skip leave it
        // unset. A flush raises a DeliveryEvent while it is true.
        if (InvokeDeliveryEvent == false && baseMessage.MessageType != MessageType.Delayed && baseMessage.MessageType != MessageType.Skip)
            InvokeDeliveryEvent = true;
        
        //handle all the wierd non server predicatable messages e.g. Delayed/Delete/Replace
        HandleDelayedMessages(baseMessage, out var forceFlush);
        
        // this proccesses the message based on the correct type
        ProcessMessageByType(baseMessage, wasMessageSentBySelf, isFutureMessage, out var overFetchedMessages);
        if (!overFetchedMessages)
            return false; //this returns early if we don't need to record this.
        
        //now we handle missing tsns.
        //we remove the tsns in the tsn gap if we have gotten a message with the associated tsn.
        _missingTsnFetcher!.RemoveFromTsnGaps(baseMessage.Tsn);
        
        // the reason we check for Max_Tsn and min_tsn is because different chats start tsns at 2,1 or 0 but never any less. So we use this to say 
        //if there are more than 1 tsn between the highest and the incoming tsn then add that tsn gap to _missingTsnFetcher
        //eg: high = 1000, incoming = 1005, so we add tsns: 1001,1002,1003,1004 to the missing tsn fetcher and it will go and fetch the history.
        if (HighTsn > 0 && baseMessage.Tsn - HighTsn > 1)
        {
            // Arguments are upper tsn, then lower tsn. The flag is true when Messages is empty or
            // the tsn is past its highest key.
            _missingTsnFetcher.InsertTsnGaps(baseMessage.Tsn, HighTsn, IsHistoricMessage(baseMessage.Tsn));
        }
        //same thing as above but for the lowTsn
        if (_lowTsn > 0 && _lowTsn - baseMessage.Tsn > 1 && baseMessage.Tsn >= _thread!.MinTsn)
        {
            // For example, with _lowTsn 50 and an incoming tsn of 45, tsns 46 to 49 are marked
            // missing.
            _missingTsnFetcher.InsertTsnGaps(_lowTsn, baseMessage.Tsn,
                IsHistoricMessage(baseMessage.Tsn));
        } else if (baseMessage.Tsn < _thread!.MinTsn)
        {
            _logger!.LogMessage(Logging.LogLevel.Error,$"The server sent us a tsn: {baseMessage.Tsn} and we tried to assimilate it. The min Tsn is: {_thread.MinTsn}");
        }
        
        // final piece of the puzzle, we capture the high and lowTsn to use in the next assimilation.
        if (baseMessage.Tsn >= _thread!.MinTsn)
            _lowTsn = _lowTsn == 0 ? baseMessage.Tsn : Math.Min(_lowTsn, baseMessage.Tsn);
        // HighTsn also moves for tsns below MinTsn, while _lowTsn above ignores them.
        HighTsn = Math.Max(HighTsn, baseMessage.Tsn);
        
        //now we dispatch the messages if we've got enought messages or if we've reached the end of the fetched messages.
        if (FinishedFetching(baseMessage, forceFlush))
        {
            // Only the last message of a batch flushes, so partial batches stay buffered.
            if (lastMessage) 
                FlushPrimaryMessageBuffer();
        }
        //else we keep fetching
        else if(NotEnoughPrimaryMessagesReceived() && lastMessage)
        {
            //ReSharper disable once BadControlBracesIndent
            var lowerTsn = _lowTsn - 1; 
            if (lowerTsn < _thread!.MinTsn)
            {
                _logger!.LogMessage(Logging.LogLevel.Error,
                    $"We decremented below the the minTsn threshold, We caught this but why did this happen? lowTsn {lowerTsn}, MinTsn {_thread.MinTsn}");
                lowerTsn = _thread.MinTsn;
            }
            //time to get more history.
            var historyRes = await _threadHistoryFetcher!.GetHistoryAsync(_threadHistoryFetcher.InitialRequestedHistoryCount,maxTsn:lowerTsn, minTsn:_thread!.MinTsn, recursiveBypass:true);
            if (historyRes!.Error != 0)
            {
                _logger!.LogMessage(Logging.LogLevel.Error, $"There was an error when requesting history _initialHistoryGetCount : {_threadHistoryFetcher.InitialRequestedHistoryCount} lowTsn : {lowerTsn} MinTsn : {_thread.MinTsn}");
            }
            //start from tsn and we handle it in the MissingTsnFetcher.
        }
        return true;
    }

    //Process the message that we are assimilating and handles any edge cases
    void ProcessMessageByType(BaseMessage baseMessage, bool isDuplicatedMessage, bool isFutureMessage, out bool overFetchedMessages)
    {
        overFetchedMessages = true;
        //we are looking at a message so we must normalize it or whatever we need.
        if (baseMessage is Message msg)
        {
            //we are looking at a primary message
            if(msg.IsPrimaryMessage())
            {
                //If we somehow ended up in a situation where we are getting messages already in our message dictionary
                //we are probably in some sort of redelivery loop. I don't know if we should throw here or not, or maybe we need to clean up our data structure somehow
                //because its constantly adding more messages into messages until it crashes.
                if (Messages.ContainsKey(msg.Tsn))
                {
                    var flush = true;
                    var previousTsn = msg.Tsn;
                    foreach (var nextTsn in Messages.Keys.Where(k => k > msg.Tsn))
                    {
                        if (nextTsn - previousTsn > 1)
                            flush = false;
                        previousTsn = nextTsn;
                    }
                    //flush if there is no tsn gaps 
                    if (flush)
                    {
                        _missingTsnFetcher!.RemoveFromTsnGaps(baseMessage.Tsn);
                        FlushPrimaryMessageBuffer();
                        overFetchedMessages = false;
                        return;
                    }
                }

                //This is a normal message we need to insert all pending updates there is.
                if (msg.MessageType == MessageType.Post)
                {
                    // A confirmed Normal message replaces the local temporary copy that has the
                    // same tracking id.
                    _messageDispatcher!.RemoveTemporaryMessage(baseMessage.TrackingId);

                    Array.Sort(msg.Updates.ToArray(),static (secondaryMessage4, secondaryMessage5) =>
                    {
                        if (secondaryMessage4.Tsn - secondaryMessage5.Tsn < 0)
                            return -1;
                        if (secondaryMessage4.Tsn - secondaryMessage5.Tsn <= 0)
                            return 0;
                        return 1;
                    });
                    // Updates that arrived before this message move into the secondary buffer,
                    // keyed by their own tsn, and are applied at the next flush. Later updates
                    // find this tsn in the primary buffer and skip _pendingUpdates.
                    if (_pendingUpdates.TryGetValue(msg.Tsn, out var updates))
                    {
                        foreach (var secondaryMessage in updates)
                        {
                            if (!_secondaryMessagesBuffer.ContainsKey(secondaryMessage.Tsn))
                                _secondaryMessagesBuffer.Add(secondaryMessage.Tsn, secondaryMessage);
                        }

                        // The list is emptied but the key stays, so a later update for this tsn
                        // still lands in a list that already exists.
                        _pendingUpdates[msg.Tsn].Clear();
                    }

                    // isDuplicatedMessage here carries wasMessageSentBySelf from
                    // AssimilateMessage.
                    HandleDuplicatedMessage(isDuplicatedMessage, isFutureMessage, msg);
                }
                //we need to update the userlist of how many users we have and who they are
                else if (msg.MessageType == MessageType.Join && Messages.Count > 0 && IsHistoricMessage(msg.Tsn))
                {
                    //there should be no problem with this cast
                    var joinMessage = (JoinMessage)msg;
                    // Only joins with a tsn past the highest key in Messages reach the roster.
                    // Loaded history, the first batch into an empty Messages too, therefore does
                    // not recount members.
                    if (joinMessage.AuthLevel is not null)
                    {
                        //We no longer have a problem with the user roster not being updated
                        //the problem was that messages that have already loaded in the chat was receiving a joined message and getting processed by the roster
                        //but the messages inside the message list has already been delivered so we were getting 25 joins on load
                        //therefore because the messages already existed inside the message roster it would add up to way more than 0.
                        
                        //ValueTuple
                        _threadRoster!.UpdateUserMembership((msg.User, joinMessage.AuthLevel.Value), msg.Tsn);
       
                    }
                }
                
                //now save the highest tsn.
                _highPrimaryTsn = Math.Max(_highPrimaryTsn, msg.Tsn);
                
                //save the most recent updated time.
                if ((ulong)msg.At > _thread!.Updated)
                    _thread.Updated = (ulong)msg.At;
                    
                
                //save the tracking id? also add information as to the number of times we've seen this message.
                //what is this tracking id for again? is it a message id? or a local tracking id of the message?
                if (msg.TrackingId is not null)
                {
                    // Only Normal messages are later recognised as our own sends.
                    if(msg.MessageType == MessageType.Post)
                        _trackingIds.TryAdd(msg.TrackingId);
                }

                //this is a primary-visible message so we dispatch it to whoever is subscribed.
                if (!_primaryMessageBuffer.ContainsKey(msg.Tsn))
                {
                    // The first message buffered at a tsn is kept. A placeholder is replaced
                    // earlier, in HandleDelayedMessages. Only visible ones count toward the fetch
                    // target.
                    _primaryMessageBuffer.TryAdd(msg.Tsn, msg);

                    if (msg.IsVisiblePrimaryMessage() == true)
                        _visiblePrimaryMessagesInBuffer++;
                }
            }
        }
        //secondary message
        else if (baseMessage is SecondaryMessage secondaryMessage)
        {
            var targetTsn = secondaryMessage.Target;
            
            // if the secondary message is inside the primary message buffer then it is ok to insert the message into the secondaryMessage buffer
            // else check the target message in the history set and if found then it is okay to 
            if (_primaryMessageBuffer.TryGetValue(targetTsn, out _) || Messages.ContainsKey(targetTsn))
            {
                _secondaryMessagesBuffer.TryAdd(secondaryMessage.Tsn, secondaryMessage);
            }

            //if there is no primary there is a race condition where we already have the parent message before the child message degrading UX, what we need to do is wait for the base message to come in.
            else // the target id is not in primary messages nor in the history
            {
                // the target message is not found
                var secondaryMessageCopy = secondaryMessage;
                // The first update for a target creates its list.
                if (_pendingUpdates.ContainsKey(secondaryMessageCopy.Target))
                {
                    _pendingUpdates[secondaryMessageCopy.Target].Add(secondaryMessageCopy);
                }
                else
                {
                    _pendingUpdates.Add(secondaryMessageCopy.Target, new List<SecondaryMessage>());
                    _pendingUpdates[secondaryMessageCopy.Target].Add(secondaryMessageCopy);
                }
                
            }
        }
    }

    /// <summary>
    /// Handles our own message when it is not beyond the current highest tsn. An earlier copy with
    /// the same tracking id is looked up in Messages, then in the buffer. For example, a copy at
    /// tsn 40 redelivered at tsn 52 has its updates retargeted to 52 and is marked Skip. If the
    /// copy has the same tsn, that is only logged.
    /// </summary>
    void HandleDuplicatedMessage(bool isDuplicatedMessage, bool isFutureMessage, Message message)
    {
        if (!isDuplicatedMessage || isFutureMessage)
            return;
        var dupedMessage = Messages.Values.FirstOrDefault(x =>
            x.TrackingId == message.TrackingId);
        if (dupedMessage is null)
        {
            // When nothing matches, FirstOrDefault returns a default pair whose Value is null.
            var kvp = _primaryMessageBuffer.FirstOrDefault(x =>
                x.Value.TrackingId == message.TrackingId);
            dupedMessage = kvp.Value;

        }

        if (dupedMessage is not null)
        {
            if (message.Tsn != dupedMessage.Tsn)
            {
                //we need to keep processing this message because of the convergent tsn (2.0)
                foreach (var supplementUpdate in dupedMessage.Updates)
                {
                    supplementUpdate.Target = message.Tsn;
                        _secondaryMessagesBuffer.TryAdd(supplementUpdate.Tsn,supplementUpdate);
                }

                dupedMessage.MessageType = MessageType.Skip;
            }
            else
            {
                _logger!.LogMessage(Logging.LogLevel.Warning,$"Same message sent twice - Tsn = {message.Tsn} - TrackingId = {message.TrackingId}", true);
            }
        }
        else
        {
            _logger!.LogMessage(Logging.LogLevel.Warning,  $"dupedMessage == null - Tsn = {message.Tsn} - TrackingId = {message.TrackingId}", true);
        }
    }
    
    
    
    //this methods handles messages that we want to normalize, mainly delayed messages
    void HandleDelayedMessages(BaseMessage baseMessage, out bool forceFlush)
    {
        forceFlush = false;
        //if we could potentially receive a non-normal mesage.
        if (baseMessage.CanHaveDelayedMessage())
        {
            //if we are already trying to send out a message
            if (baseMessage.TrackingId != null)
            {
                _messageDispatcher!.RemoveTemporaryMessage(baseMessage.TrackingId);
            }
            
            //if we have some messages, and we've reached an end of the fetch limit OR the _primaryMessageBuffer has some messages.
            if ((Messages.Any() && Messages.Last().Key >= baseMessage.Tsn) || _primaryMessageBuffer.Any())
            {
                //if this message is delayed i.e. there seems to have been a lot write requests in a lot of rapid succession.
                if (baseMessage.MessageType == MessageType.Delayed)
                {
                    //if we haven't recorded the message before we haven't seen anythign come in before so we can just edit the message buffer
                    if (!_delayedMessageCts.ContainsKey(baseMessage.Tsn))
                    {
                        // The placeholder tsn is recorded once. Its CancellationTokenSource is
                        // cancelled when the real message reaches Messages.
                        if(!_delayedMessageBuffer.Contains(baseMessage.Tsn))
                            _delayedMessageBuffer.Add(baseMessage.Tsn);
                        _delayedMessageCts.TryAdd(baseMessage.Tsn, new CancellationTokenSource());
                        // The Delayed message's Count sets how many consecutive placeholder tsns
                        // are reserved.
                        var count = ((Message)baseMessage).Count;
                        //Important note: we do this so that in future when we normalise this message, we have count amount of "fake" messages that we know we are gonna fetch once all the delayed messages normalise.
                        InsertFakeMessages(MessageType.Delayed,baseMessage.Tsn, count: count);
                    }
                }
                else
                {
                    //the recieved message is normal, time to search for the delayed message.
                    if (Messages.ContainsKey(baseMessage.Tsn) && Messages[baseMessage.Tsn].MessageType == MessageType.Delayed)
                    {
                        // The placeholder is removed so the real message is stored at this tsn on
                        // flush. forceFlush makes the batch flush on its last message.
                        Messages.Remove(baseMessage.Tsn);
                        if(_delayedMessageCts.ContainsKey(baseMessage.Tsn))
                            _delayedMessageCts[baseMessage.Tsn].Cancel();
                        forceFlush = true;
                 
                    } else if (_primaryMessageBuffer.TryGetValue(baseMessage.Tsn, out var msg))
                    {
                        // Inside the buffer, the real message overwrites the placeholder in place.
                        if(msg.MessageType == MessageType.Delayed)
                            _primaryMessageBuffer[baseMessage.Tsn] = (Message) baseMessage;
                    }
                }
            }
        }
    }

    //This method takes all the messages we have in the primary message buffer, sorts them, then dispatches all the event messages, then resets the dispatch message buffer. This is used when we've either recieved all the messages we want or we've timed out or
    //reached the end of the fetch.
    void FlushPrimaryMessageBuffer()
    {
        // Primary messages must reach Messages before the secondary flush, because updates only
        // look up their targets in Messages.
        AddRangeAndSortByTsn();
        
        //clear the primary messages buffer because we don't need the messages held anymore.
        _primaryMessageBuffer.Clear();
        _visiblePrimaryMessagesInBuffer = 0;
        
        var triggeredEvents = FlushSecondaryMessageBuffer();
    
        if (InvokeDeliveryEvent)
        {
            LibChatEventSubscriptionRouter.TriggerEvent(new DeliveryEvent(_thread!.Id, EventType.Delivery));
        }
        if (triggeredEvents.Count > 0)
        {
            
            // The order is fixed: replace events go before delete events. Each type raises one
            // event listing every target tsn.
            var modificationTypes = new[] { EventType.MessageReplace,  EventType.MessageDelete, EventType.MessageSupplement};
            foreach (var type in modificationTypes)
            {
                if (triggeredEvents.Any(x => x.Item2 == type))
                {
                    switch (type)
                    {
                        case EventType.MessageDelete:
                            LibChatEventSubscriptionRouter.TriggerEvent(new DeletedMessageEvent(_thread!.Id, type,
                                triggeredEvents.Where(x => x.Item2 == type).Select(x => x.Item1).ToList()));
                            break;
                        
                        case EventType.MessageReplace:
                            LibChatEventSubscriptionRouter.TriggerEvent(new ReplacedMessageEvent(_thread!.Id, type,
                                triggeredEvents.Where(x => x.Item2 == type).Select(x => x.Item1).ToList()));
                            break;
                        
                        case EventType.MessageSupplement:
                            Logging.LogStaticMessage(Logging.LogLevel.Error,$"Right now we don't support message supplements. {type}");
                            break;

                        default:
                            Logging.LogStaticMessage(Logging.LogLevel.Error, $"There was an unexpected modification type. {type}");
                            break;
                    }
                }
            }
        }
        
        // This clears the fetcher's in-flight flag and sets InitialRequestedHistoryCount to -1, so
        // FinishedFetching is true until the next request.
        _threadHistoryFetcher!.FinishedFetching();
    }

    private List<(long, EventType)> FlushSecondaryMessageBuffer()
    {
        var updatedMessages = new List<(long, EventType)>();
        foreach (var update in _secondaryMessagesBuffer)
        {
            var targetMessageId = update.Value.Target;

            switch (update.Value.MessageType)
            {
                case MessageType.Replace:
                {
                    Message? originalMessage = null;
                    // If the target is not in Messages, the update is dropped by the Clear below.
                    if(Messages.ContainsKey(targetMessageId))
                        originalMessage = Messages[targetMessageId];
                    // An update tsn is never added twice. Updates are kept newest first.
                    if (originalMessage is not null && originalMessage.Updates.All(x => x.Tsn != update.Value.Tsn))
                    {
                        originalMessage.Updates.Add(update.Value);
                        if (originalMessage is IPayloadMessage payloadMessage)
                            payloadMessage.Payload = update.Value.Payload;
                        //add the tsn and whether its a delete or not to the list of updated messages.
                        updatedMessages.Add((targetMessageId, EventType.MessageReplace));
                        
                        //sort the updates in descending order
                        originalMessage.Updates.Sort((a,b) => b.Tsn.CompareTo(a.Tsn));
                    }

                    break;
                }
                case MessageType.Delete:
                    //if we have the original message.
                    if (Messages.ContainsKey(targetMessageId))
                    {
                        var originalMessage = Messages[targetMessageId];
                        // A delete replaces all earlier updates with a single Delete marker and
                        // clears the payload.
                        originalMessage.Updates = new List<SecondaryMessage>
                        {
                            new ()
                            {
                                MessageType = MessageType.Delete
                            }
                        };
                        if (Messages[targetMessageId] is IPayloadMessage wrapWithIpayloadMessage)
                        {
                            wrapWithIpayloadMessage.Payload = null;
                        }
                        updatedMessages.Add((targetMessageId, EventType.MessageDelete));
   
                    }
                    break;
            }
        }
        
        _secondaryMessagesBuffer.Clear();
        return updatedMessages;
    }
    private int requestedCount;

    public void SetMessagesWithCache(List<Message> messages)
    {
        foreach (var message in messages)
        {
            // Dictionary.Add throws if the tsn is already present, so this expects no overlapping
            // tsns.
            Messages.Add(message.Tsn, message);
        }
    }

    public void SetRequestedRangeCount(int count)
    {
        requestedCount = count;
    }
    public void StartMissingTsnFetcher() => _missingTsnFetcher!.StartFetching();
    public void ClearRequestedRange()
    {
    }

    public bool IsWithinRequestedRange(long tsn)
    {
        // For example, with _lowTsn 100 and requestedCount 20, tsns from 80 upward count as in
        // range.
        var threshold = _lowTsn - requestedCount;
        return tsn >= threshold;
    }
    //when we have delayed messages sometimes we can have multiple updates to a bunch of message
    private void InsertFakeMessages(MessageType mt, long tsn, long count)
    {
        // Fills count consecutive tsns starting at tsn, so tsn 30 with count 3 gives 30, 31 and
        // 32. A count of zero or less adds nothing, and TryAdd keeps existing entries.
        for (var i = 0; i < count; i++)
        {
            var fake = new Message()
            {
                Tsn = tsn,
                MessageType = mt
            };
            
            _primaryMessageBuffer.TryAdd(tsn, fake);
            tsn++;
        }
    }

    private bool NotEnoughPrimaryMessagesReceived()

    {
        // This decrements on every call, and the caller calls it for each unfinished message
        // before checking lastMessage. For example, with a limit of 3, the third such message and
        // any later one return true while visible messages are short of the target.
        return --HistoryGetRemainingCount <= 0 && _visiblePrimaryMessagesInBuffer < _threadHistoryFetcher!.InitialRequestedHistoryCount;
    }

    private int _visiblePrimaryMessagesInBuffer = 0;
    private bool FinishedFetching(BaseMessage message, bool forceFlush)
    {
        // True when the visible target is reached, when no request is pending (-1), when the start
        // of the thread (tsn 1 or MinTsn) is hit, when the cached boundary MinFetchedTsn is
        // reached, or when forceFlush is set.
        return ((_visiblePrimaryMessagesInBuffer >= _threadHistoryFetcher!.InitialRequestedHistoryCount || _threadHistoryFetcher.InitialRequestedHistoryCount == -1) || message.Tsn == 1 || message.Tsn == _thread!.MinTsn) || forceFlush || message.Tsn == _threadHistoryFetcher.MinFetchedTsn;
    }

    private long MaxTsnOwned()
    {
        // Returns 0 when nothing is held, so any own message with a positive tsn counts as future.
        long maxTsn = 0;
        if (_primaryMessageBuffer.Any())
            maxTsn = _primaryMessageBuffer.Max(x => x.Value.Tsn);
        if (Messages.Any())
            maxTsn = Math.Max(maxTsn, Messages.Max(x => x.Value.Tsn));
        return maxTsn;
    }

    private bool IsHistoricMessage(long tsn)
    {
        return Messages . Count == 0 || Messages . Last () . Key < tsn;
    }
    
    
    private long _lowTsn = 0;
    public long HighTsn = 0;
    public long _highPrimaryTsn = 0;
    private LibChatOptions? _options;

    private void AddRangeAndSortByTsn()
    {
        foreach (var message in _primaryMessageBuffer)
        {
            // An existing entry in Messages wins over a buffered one at the same tsn.
            if(!Messages.ContainsKey(message.Key))
                Messages.Add(message.Key, message.Value);
        }
    }

    public void InjectDependencies(Thread thread, Logging logger,ThreadMessageDispatcher messageDispatcher ,LibChatOptions libChatOptions, ThreadRoster threadRoster,ChatCacheProvider cacheProvider, ILibChatConnection libChatConnection)
    {
        _thread = thread;
        _logger = logger;
        _messageDispatcher = messageDispatcher;
        _options = libChatOptions;
        _threadRoster = threadRoster;
        _cacheProvider = cacheProvider;

        // Fetchers are created once and reused. Their dependencies are injected again on every
        // call.
        if (_missingTsnFetcher == null)
        {
            _missingTsnFetcher = new MissingTsnFetcher();
        }
        if (_threadHistoryFetcher == null)
        {
            _threadHistoryFetcher = new ThreadHistoryFetcher();
        }
        
        _threadHistoryFetcher.InjectDependencies(thread, _logger, libChatConnection, this, _missingTsnFetcher);
        _missingTsnFetcher.InjectDependencies(_logger, libChatOptions, _threadHistoryFetcher.GetHistoryAsync, MissingTsnGapLimitReach);
    }

    

    private async Task MissingTsnGapLimitReach()
    {
        _logger!.LogMessage(Logging.LogLevel.Warning, "Tsn gaps exceed limit, dropping");
        //we pass 0 tsn so we fetch from the start 
        await _threadHistoryFetcher!.GetHistoryAsync(_options!.MessageBlockSize, 0, 0);
    }

    public async Task GetInitialHistoryAsync(int count)
    {
        await _threadHistoryFetcher!.GetInitialHistoryAsync(count);
    }

    public async Task GetHistoryAsync(int count,long maxTsn = 0, long minTsn = 0)
    {
        await _threadHistoryFetcher!.GetHistoryAsync(count, maxTsn, minTsn);
    }

    public void CacheThreadHistory()
    {
        // For example, with 200 messages and PersistHistoryCacheAmount 50, the 50 highest tsns are
        // cached.
        var cacheCount = Math.Min(_options!.PersistHistoryCacheAmount, Messages.Count);
        var messagesForCache = Messages.Values.Skip(Math.Max(0, Messages.Count - cacheCount)).ToList();
        _cacheProvider!.PutCacheItem(CachingConstants.CacheType.ThreadHistory,messagesForCache,_thread!.Id);
        _missingTsnFetcher!.StopFetching();
    }
}
