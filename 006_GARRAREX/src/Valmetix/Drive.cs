/*
 * Drive turns incoming data into driving, and keeps all of its state in static fields. OnAuxData
 * passes settings, race board, course, runoff and log-capture strings to their handlers. Runoff
 * waits until a course exists and is then applied. Each frame, Advance moves the avatar from the
 * stick and records the position it asked for. Settle must then get the position after collisions,
 * so that a wall contact cuts speed and queues a turn for the next Advance. Constrain keeps a
 * position inside the course, starting its search from the segment it found last time; Animate
 * does the timed bookkeeping and animates watched cars' wheels, and Draw paints the board, text
 * and minimap during repaint events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using BestHTTP;
using CameraSystem2;
using GARRAREX;
using SmartFoxClientAPI.Data;
using UnityEngine;

namespace Valmetix
{
    /// <summary>
    /// Drive mode for the local avatar: speed and steering from the stick, the race course as a
    /// boundary, the race board and minimap overlay, wheel animation on remote cars, and a log
    /// capture that is uploaded on request.
    /// </summary>
    public static class Drive
    {
        private const string CarKey = "avcar";
        private const string RaceKey = "avrace";
        private const string TrackKey = "avtrack";

        // Points searched either side of the one we are on.
        private const int Window = 12;

        // On a point: on the track if the point is this close to the surface edge.
        private const float JoinReach = 1f;

        // Re-search the whole course when the best match is this far out.
        private const float Far = 6f;
        /// <summary>
        /// Metres by which a whole-course match must beat the windowed match to replace it, when
        /// the windowed one is still on the surface.
        /// </summary>
        private const float Better = 3f;
        private const float CarHalf = 0.45f;
        /// <summary>
        /// Smallest distance from the centreline at which the car's middle is stopped, so a narrow
        /// or zero width still leaves room to stand.
        /// </summary>
        private const float LeastLimit = 0.3f;

        /// <summary>
        /// Seconds between counter reports while driving; Animate clears the counters at the same
        /// pace.
        /// </summary>
        private const float ReportSeconds = 30f;
        private const string NativeRef = "remote:///norravik/grandprix/drive";
        private const string DiagRef = "remote:///norravik/grandprix/diag/";
        private const string RunoffKey = "avoff";
        private const string LogKey = "avlog";
        private const string UploadPath = "/grandprix/v1/log";

        // Seconds after a wall contact during which a new contact still counts as the same one.
        private const float TouchMemory = 0.3f;

        // Degrees per second the heading may be turned along a wall that is already being touched.
        private const float AlignRate = 240f;

        // Deceleration while scraping a wall, in metres per second per second.
        private const float ScrapeDrag = 8f;
        /// <summary>
        /// Speed in metres per second used as a floor in the turn-rate sum while throttle is
        /// applied, so the car can turn as it pulls away from rest.
        /// </summary>
        private const float PivotSpeed = 1.5f;

        /// <summary>
        /// Seconds between timed uploads of the captured log.
        /// </summary>
        private const float FlushSeconds = 60f;
        /// <summary>
        /// Caps on the unsent log: Add drops the oldest lines once there are more than this many
        /// lines or more than UnsentChars characters.
        /// </summary>
        private const int UnsentLines = 2000;
        private const int UnsentChars = 400000;
        /// <summary>
        /// How many copies of the same foreign message are kept as lines; Flush later adds one line
        /// that counts the copies beyond this.
        /// </summary>
        private const int RepeatMost = 3;

        /// <summary>
        /// Seconds a placement from Place stays valid; an Advance later than that discards it.
        /// </summary>
        private const float PlaceSeconds = 60f;

        private const float WheelBase  = 1.05f;   // metres between the axles
        /// <summary>
        /// Wheel angle in degrees at full stick with a lock of 1; s_Steer scales it and SteerMost
        /// caps the product.
        /// </summary>
        private const float SteerDegrees = 30f;
        private const float SteerMost    = 45f;
        /// <summary>
        /// Largest steer angle, in degrees, shown on the front wheels of watched cars.
        /// </summary>
        private const float WheelSteerMost =  32f;
        /// <summary>
        /// Wheel radius in metres used when a spinning wheel has no mesh to measure.
        /// </summary>
        private const float DefaultRadius = 0.148f;
        private const float JumpDistance  = 2f;     // metres: longer in one packet is a teleport
        /// <summary>
        /// Seconds between Advance calls that count as a break in driving when at least one frame
        /// was skipped in between.
        /// </summary>
        private const float StepGap       = 0.3f;
        /// <summary>
        /// Stick values below this magnitude read as zero; it is also the speed below which Rolling
        /// is false.
        /// </summary>
        private const float DeadZone = 0.05f;
        /// <summary>
        /// Rate per second at which a watched car's shown wheel angle eases toward its target.
        /// </summary>
        private const float SteerFollow = 12f;
        private const float BackShare = 0.5f;
        private const float FullAngle = 45f;
        private const float CornerGain = 3f;
        private const float CornerBrake = 0.35f;
        /// <summary>
        /// Seconds after the last look input before the camera starts turning after the car.
        /// </summary>
        private const float ChaseWait = 1f;

        // Frames longer than this are counted as long frames in the report.
        private const float LongFrame = 0.25f;

        // Rows shown on the race board.
        private const int BoardRows = 8;

        // Side of the minimap as a fraction of the safe area.
        private const float MapShare = 0.3f;

        // Resolution of the map texture and the dot marks drawn on it.
        private const int MapPixels = 256;
        private const float MapMargin = 0.05f;
        /// <summary>
        /// Brush radii in map pixels: a dark outline is drawn first, then the lighter core on top
        /// of it.
        /// </summary>
        private const int MapEdge = 3;
        private const int MapCore = 2;
        /// <summary>
        /// Side in pixels of the round dot texture used for cars on the minimap.
        /// </summary>
        private const int DotPixels = 32;

        /// <summary>
        /// Course centreline in order; segment i runs from point i to point i + 1 and wraps to the
        /// first point. Null until Track accepts a course, and again after Leave.
        /// </summary>
        private static Vector3[] s_Points;

        // Unit vectors to the right of travel, one per path point.
        private static Vector2[] s_Rights;

        // Surface half-widths per point, in metres.
        private static float[] s_LeftWidth;
        private static float[] s_RightWidth;

        // Wall heights per point.
        private static float[] s_LeftEdge;
        private static float[] s_RightEdge;

        // How far the furthest wall is out, per point; null until the runoff data arrives.
        private static float[] s_LeftOuter;
        private static float[] s_RightOuter;

        // Height samples from the surface edge out to the wall, per point and side.
        private static float[][] s_LeftProfile;
        private static float[][] s_RightProfile;

        // Runoff data that arrived before the course, held for Track to apply.
        private static string s_PendingRunoff;

        /// <summary>
        /// Start pose from Place, applied by the next Advance if it runs before s_PlaceUntil.
        /// </summary>
        private static Vector3 s_PlaceAt;
        private static float s_PlaceYaw;
        /// <summary>
        /// Degrees of heading change queued by Settle; the next Advance adds it once and clears it.
        /// </summary>
        private static float s_Turn;
        /// <summary>
        /// Seconds spent against walls in the current report period.
        /// </summary>
        private static float s_Contact;
        /// <summary>
        /// Seconds in the current period with the stick pushed past 0.3 while moving under 1 m/s.
        /// </summary>
        private static float s_Stuck;
        /// <summary>
        /// Where the largest push of the period put the car.
        /// </summary>
        private static Vector3 s_WorstAt;
        /// <summary>
        /// Last position Constrain kept on the course, for reports and upload status lines.
        /// </summary>
        private static Vector3 s_LastPosition;

        /// <summary>
        /// Character total of s_Unsent; Add, Flush and the upload callback keep it in step with the
        /// list.
        /// </summary>
        private static int s_UnsentSize;
        /// <summary>
        /// Id the captured log is uploaded under. It is null until Logging accepts one and is
        /// cleared on an authorisation failure.
        /// </summary>
        private static string s_LogId;
        /// <summary>
        /// Whether log lines are being collected; Capture and Keep add nothing while this is false.
        /// </summary>
        private static bool s_Capturing;
        /// <summary>
        /// Whether the device header has gone out for the current id; a failed first upload sets it
        /// back.
        /// </summary>
        private static bool s_HeaderSent;
        /// <summary>
        /// A flush asked for while an upload was running; it is run when that upload completes.
        /// </summary>
        private static bool s_FlushAgain;
        private static float s_FlushAt;
        /// <summary>
        /// Frames counted since s_FramesSince, which Report turns into frames per second.
        /// </summary>
        private static int s_Frames;
        private static float s_FramesSince;
        /// <summary>
        /// Guards the log callback so it is hooked only once.
        /// </summary>
        private static bool s_Listening;
        private static bool s_Uploading;
        /// <summary>
        /// Whether the last Constrain found the car on the course. While false, Constrain only
        /// rejoins when the car is within JoinReach metres of the nearest strip's limit.
        /// </summary>
        private static bool s_OnTrack;
        /// <summary>
        /// Whether s_End holds a Settle result; the minimap draws the local car only then.
        /// </summary>
        private static bool s_EndSet;

        /// <summary>
        /// Minimap texture for the current course; the dot texture is kept across courses.
        /// </summary>
        private static Texture2D s_Map;
        private static Texture2D s_Dot;
        /// <summary>
        /// World x and z of the minimap's lower-left corner, set by BuildMap.
        /// </summary>
        private static float s_MapMinX;
        private static float s_MapMinZ;

        /// <summary>
        /// Report counters: pushes back inside, the longest push, whole-course rescans, and calls
        /// that found the car off the course.
        /// </summary>
        private static int s_Pushes;
        private static float s_Largest;
        private static int s_Searches;
        private static int s_Off;
        /// <summary>
        /// Time of the next report; 0 before the first one.
        /// </summary>
        private static float s_ReportAt;
        /// <summary>
        /// The persistent object made once by Host.
        /// </summary>
        private static GameObject s_Host;

        /// <summary>
        /// Signed speed along the heading in metres per second; negative in reverse.
        /// </summary>
        private static float s_Speed;
        /// <summary>
        /// Where Settle last found the avatar after collisions. The next Advance measures jumps
        /// against it, and the minimap draws the local car there.
        /// </summary>
        private static Vector3 s_End;
        /// <summary>
        /// Position Advance asked for before collisions; Settle compares it with the resolved one.
        /// </summary>
        private static Vector3 s_Wanted;
        /// <summary>
        /// Whether the last Settle saw the car held back by a wall.
        /// </summary>
        private static bool s_Touching;
        /// <summary>
        /// Yaw in degrees from the last Advance, which Chase turns the camera toward.
        /// </summary>
        private static float s_Heading;

        /// <summary>
        /// Chase state: whether it is running, whether it began in Smart mode, on which camera, and
        /// the damped yaw and its velocity.
        /// </summary>
        private static bool s_Chasing;
        private static bool s_ChaseFollow;
        private static CameraVirtual s_ChaseCamera;
        private static float s_ChaseYaw;
        private static float s_ChaseTurn;

        /// <summary>
        /// Report counters: long frames, the longest frame gap, speed resets, and peak car and
        /// camera turn rates in degrees per second.
        /// </summary>
        private static int s_LongFrames;
        private static float s_Longest;
        private static int s_Resets;
        private static float s_CarPeak;
        private static float s_CameraPeak;

        /// <summary>
        /// Board numbers from the last race message; s_Clock and s_Left are the race clock and
        /// seconds left as they were when the message arrived.
        /// </summary>
        private static int s_Round;
        private static int s_Rounds;
        private static int s_Laps;
        private static int s_Count;
        private static float s_Clock;
        private static float s_Left;

        /// <summary>
        /// GUI styles and the shade texture, created once by Styles on the first Draw.
        /// </summary>
        private static GUIStyle s_Text;
        private static GUIStyle s_Big;
        private static GUIStyle s_Small;
        private static GUIStyle s_Huge;
        private static Texture2D s_Shade;

        /// <summary>Whether the drive machinery is running.</summary>
        public static bool Active { get; private set; }

        /// <summary>Metres per second at full stick.</summary>
        public static float TopSpeed { get { return s_Max; } }

        /// <summary>1 at the speed limit, for the on-screen bar.</summary>
        public static float Share
        {
            // The divisor is at least 1; 18 m/s against a 36 m/s limit gives 0.5.
            get { return Mathf.Clamp01(Mathf.Abs(s_Speed) / Mathf.Max(1f, s_Max)); }
        }

        /// <summary>Whether the drive engine is moving the avatar right now.</summary>
        public static bool Rolling { get { return Mathf.Abs(s_Speed) > DeadZone; } }

        /// <summary>
        /// The camera reach setting while driving, otherwise 1.
        /// </summary>
        public static float CameraReach { get { return Active ? s_View : 1f; } }

        /// <summary>
        /// Each handler is given its value only if that value is a string, and the handlers run in
        /// a fixed order: settings, race board, course, runoff, log. A course and its runoff in one
        /// message therefore apply course first. An exception from any handler is caught and logged
        /// as a warning.
        /// </summary>
        public static void OnAuxData(Dictionary<string, object> data)
        {
            if (data == null) return;
            try
            {
                // Hooks the log callback on the first message, so that a capture started later can
                // see log lines.
                Listen();
                if (data.ContainsKey("") || data.ContainsKey("") || data.ContainsKey("")
                    || data.ContainsKey("") || data.ContainsKey(""))
                {
                    // These keys tie the drive to the current room; OnLeaveScene and Animate
                    // compare later rooms against it.
                    s_Room = RoomId();
                }
                object value;
                string send;
                if (data.TryGetValue("", out value) && (send = value as string) != null) Control(send);
                string race;
                if (data.TryGetValue("", out value) && (race = value as string) != null) Race(race);
                string track;
                if (data.TryGetValue("", out value) && (track = value as string) != null) Track(track);
                string runoff;
                if (data.TryGetValue("", out value) && (runoff = value as string) != null) Runoff(runoff);
                string log;
                if (data.TryGetValue("", out value) && (log = value as string) != null) Logging(log);
            }
            catch (Exception ex)
            {
                Warn("" + ex.Message);
            }
        }

        /// <summary>
        /// The room being left: everything is reset unless it is the room the drive settings came in.
        /// </summary>
        public static void OnLeaveScene()
        {
            // Leaving the room the settings came in keeps everything. An unknown room (-1) or any
            // other room resets.
            int here = RoomId();
            if (here >= 0 && here == s_Room) { Note(""); return; }
            Leave();
        }

        /// <summary>
        /// Returns -1 when there is no wrapper or no current room, or when the lookup throws.
        /// </summary>
        private static int RoomId()
        {
            try
            {
                Room room = GARRAREX.Services.SmartFoxWrapper?.CurrentRoom;
                return room == null ? -1 : room.GetId();
            }
            catch (Exception) { return -1; }
        }

        /// <summary>
        /// Stops driving and drops the board, racers, sightings, minimap, course and runoff data,
        /// and ends a running capture. The log id is kept, so the timed flush in Animate can still
        /// send lines added later.
        /// </summary>
        private static void Leave()
        {
            s_Room = -1;
            Stop("");
            s_Phase = string.Empty;
            s_Rows.Clear();
            s_Racers.Clear();
            s_Seen.Clear();
            CloseMap();
            s_BoardAt = -1f;
            s_Points = null;
            s_LeftOuter = null;
            s_RightOuter = null;
            s_LeftProfile = null;
            s_RightProfile = null;
            s_PendingRunoff = null;
            // The note is made while capture is still on, so that it can go into the batch Flush
            // sends.
            if (s_Capturing) { Note(""); Flush(); s_Capturing = false; }
        }

        /// <summary>
        /// Whether a player's gamertag is hidden: the local player while driving, or a racer still in
        /// the race while the board is up.
        /// </summary>
        public static bool HideTag(string dratavan)
        {
            if (string.IsNullOrEmpty(dratavan)) return false;
            if (Active && dratavan == Me()) return true;
            if (s_BoardAt < 0f || s_Phase != "" && s_Phase != ""
                && s_Phase != "") return false;
            for (int i = 0; i < s_Rows.Count; i++)
                if (s_Rows[i].Id == dratavan) return !s_Rows[i].Out;
            return false;
        }

        /// <summary>Where a player was last seen, for the minimap.</summary>
        public static void Seen(string dratavan, Vector3 position)
        {
            // Null or empty ids are ignored; a newer sighting replaces the older one.
            if (!string.IsNullOrEmpty(dratavan)) s_Seen[dratavan] = position;
        }

        /// <summary>Whether a player is one of the racers still in the current race.</summary>
        public static bool Racing(string dratavan)
        {
            if (string.IsNullOrEmpty(dratavan) || s_Racers.Count == 0) return false;
            return s_Racers.Contains(dratavan);
        }

        /// <summary>
        /// Keep a position on the course, pushing it back inside the walls if it has left.
        /// </summary>
        public static bool Constrain(ref Vector3 position)
        {
            // Fewer than three points cannot form a course, so nothing is constrained.
            if (s_Points == null || s_Points.Length < 3) return false;
            Strip nearest;
            Strip boundary;
            bool inside;
            // An s_Segment of -1 makes Scan search every segment.
            bool onSurface = Scan(position, s_Segment, out nearest, out boundary, out inside);
            // The fallback needs a previous segment; with -1 the first Scan has already covered
            // the whole course.
            if (s_Segment >= 0 && (!onSurface || nearest.Reach > nearest.Limit + Far))
            {
                s_Searches++;
                Strip wider; Strip least; bool anywhere;
                // The wider result wins if the window found nothing, or if it is more than Better
                // metres closer. For example, a windowed reach of 10 m is replaced by 6.5 m but
                // not by 7.5 m.
                if (Scan(position, -1, out wider, out least, out anywhere))
                    if (!onSurface || wider.Reach < nearest.Reach - Better)
                    {
                        onSurface = true; nearest = wider; boundary = least; inside = anywhere;
                    }
            }
            // Off course: no surface at all, or the car had left and is still more than JoinReach
            // past the nearest limit. Once on track only the first case applies, so a car on the
            // course is pushed back however far out it goes.
            if (!onSurface || (!s_OnTrack && nearest.Reach > nearest.Limit + JoinReach))
            {
                s_Segment = -1;
                s_OnTrack = false;
                s_Off++;
                return false;
            }
            s_OnTrack = true;
            s_Segment = nearest.Index;
            // Inside some strip's limit, only the height changes, taken from the nearest strip.
            if (inside)
            {
                position.y = Level(nearest, nearest.Reach) + s_Lift;
                s_LastPosition = position;
                return true;
            }

            // Scales the offset from the boundary strip's centreline point so that its length
            // becomes Limit; Limit 4 and Reach 5 give 0.8, so a point 5 m out lands 4 m out. The
            // Max keeps a point on the centreline from dividing by zero.
            float scale = boundary.Limit / Mathf.Max(boundary.Reach, 0.0001f);
            float x = boundary.Middle.x + (position.x - boundary.Middle.x) * scale;
            float z = boundary.Middle.z + (position.z - boundary.Middle.z) * scale;
            // Length of the push, kept for the report's largest push and where it happened.
            float reach = Mathf.Sqrt((x - position.x) * (x - position.x)
                + (z - position.z) * (z - position.z));
            s_Pushes++;
            if (reach > s_Largest)
            {
                s_Largest = reach;
                s_WorstSegment = boundary.Index;
                s_WorstAt = new Vector3(x, position.y, z);
            }

            // The boundary segment's direction is stored for Along, so Settle can slide along this
            // wall when the blocked direction gives no usable sideways part; a zero-length segment
            // keeps the old tangent.
            int next = (boundary.Index + 1) % s_Points.Length;
            Vector2 tangent = new Vector2(s_Points[next].x - s_Points[boundary.Index].x,
                                          s_Points[next].z - s_Points[boundary.Index].z);
            if (tangent.sqrMagnitude > 0.000001f)
                s_PushTangent = tangent.normalized;

            position.x = x;
            position.z = z;
            // Height is taken at the limit distance, on the boundary strip's side.
            position.y = Level(boundary, boundary.Limit) + s_Lift;
            s_LastPosition = position;
            return true;
        }

        /// <summary>Height of the ground at this distance from the centreline on a strip's own side.</summary>
        private static float Level(Strip strip, float distance)
        {
            float[][] profile = strip.Right ? s_RightProfile : s_LeftProfile;
            if (distance <= strip.Width || profile == null)
                return strip.HeightAt(distance);

            float[] width = strip.Right ? s_RightWidth : s_LeftWidth;
            float[] edge = strip.Right ? s_RightEdge : s_LeftEdge;
            int next = (strip.Index + 1) % s_Points.Length;

            float a = Lookup(profile[strip.Index], distance - width[strip.Index], edge[strip.Index]);
            float b = Lookup(profile[next], distance - width[next], edge[next]);
            return strip.Middle.y + a + (b - a) * strip.T;
        }

        /// <summary>The curve interpolated linearly between its samples, clamped at both ends.</summary>
        private static float Lookup(float[] row, float offset, float edge)
        {
            // With no profile for a point, its edge height is used as a flat value.
            if (row == null || row.Length == 0) return edge;
            // Offsets inside the surface edge clamp to the first sample. With 0.5 m spacing, an
            // offset of 1.3 m gives at = 2.6 and blends samples 2 and 3 by 0.6; past the last
            // sample, the last value holds.
            float at = Mathf.Max(0f, offset) / s_ProfileStep;
            int i = Mathf.Min((int)at, row.Length - 1);
            int j = Mathf.Min(i + 1, row.Length - 1);
            return row[i] + (row[j] - row[i]) * Mathf.Clamp01(at - i);
        }

        /// <summary>
        /// Finds the course segment nearest to a point and the one whose wall is closest to being crossed.
        /// </summary>
        private static bool Scan(Vector3 point, int around, out Strip nearest,
            out Strip boundary, out bool inside)
        {
            nearest = default(Strip);
            boundary = default(Strip);
            inside = false;
            bool any = false;
            float least = float.MaxValue;
            float reached = float.MaxValue;
            int count = s_Points.Length;
            // With a segment to search around, 2 * Window + 1 segments centred on it are scanned,
            // wrapping at both ends of the course.
            int from = around < 0 ? 0 : around - Window;
            int to = around < 0 ? count - 1 : around + Window;
            for (int step = from; step <= to; step++)
            {
                // The double modulo keeps negative steps in range: step -3 on a course of 100
                // points gives index 97.
                int index = ((step % count) + count) % count;
                int next = (index + 1) % count;
                Vector3 a = s_Points[index];
                Vector3 b = s_Points[next];
                float ex = b.x - a.x;
                float ez = b.z - a.z;
                float length = ex * ex + ez * ez;
                // Projection parameter clamped to the segment; a degenerate segment uses its start
                // point.
                float t = length < 0.000001f ? 0f : Mathf.Clamp01(
                    ((point.x - a.x) * ex + (point.z - a.z) * ez) / length);
                Vector3 close = new Vector3(a.x + ex * t, a.y + (b.y - a.y) * t, a.z + ez * t);
                // A point on the deck right above us is not the same surface.
                if (Mathf.Abs(point.y - close.y) > 4f) continue;

                float dx = point.x - close.x;
                float dz = point.z - close.z;
                float across = Mathf.Sqrt(dx * dx + dz * dz);
                // The side comes from the sign of the offset along the segment's right vector; a
                // point exactly on the centreline counts as right.
                bool right = dx * s_Rights[index].x + dz * s_Rights[index].y >= 0f;
                float width = right
                    ? Mathf.Lerp(s_RightWidth[index], s_RightWidth[next], t)
                    : Mathf.Lerp(s_LeftWidth[index], s_LeftWidth[next], t);

                // With runoff data, the wall can lie further out than the surface edge but never
                // closer.
                float outer = width;
                if (s_LeftOuter != null)
                    outer = Mathf.Max(width, right ? Mathf.Lerp(s_RightOuter[index], s_RightOuter[next], t)
                        : Mathf.Lerp(s_LeftOuter[index], s_LeftOuter[next], t));
                // Limit is where the car's middle must stop: the outer wall less the configured
                // half width, but at least LeastLimit.
                Strip candidate = new Strip {
                    Index = index, Middle = close, Reach = across, Width = width, Outer = outer,
                    T = t, Right = right, Limit = Mathf.Max(LeastLimit, outer - s_Half), Edge = right
                        ? Mathf.Lerp(s_RightEdge[index], s_RightEdge[next], t)
                        : Mathf.Lerp(s_LeftEdge[index], s_LeftEdge[next], t)
                };
                any = true;
                if (across < least) { least = across; nearest = candidate; }
                if (across <= candidate.Limit) inside = true;
                // Inside a strip this value is negative. The boundary is therefore the strip the
                // point is deepest within when inside, and the least exceeded one when outside.
                if (across - candidate.Limit < reached) { reached = across - candidate.Limit; boundary = candidate; }
            }
            return any;
        }

        /// <summary>The course as one flat string: seven numbers per point, points separated by ';'.</summary>
        private static void Track(string text)
        {
            string[] lines = text.Split(';');
            Vector3[] points = new Vector3[lines.Length];
            float[] leftWidth = new float[lines.Length];
            float[] rightWidth = new float[lines.Length];
            float[] leftEdge = new float[lines.Length];
            float[] rightEdge = new float[lines.Length];
            int kept = 0;
            CultureInfo culture = CultureInfo.InvariantCulture;
            foreach (string line in lines)
            {
                string[] parts = line.Split(',');
                if (parts.Length < 7) continue;
                float[] values = new float[7];
                bool parsed = true;
                for (int n = 0; n < 7; n++)
                    parsed &= float.TryParse(parts[n], NumberStyles.Float, culture, out values[n]);
                if (!parsed) continue;
                points[kept] = new Vector3(values[0], values[1], values[2]);
                leftWidth[kept] = values[3];
                rightWidth[kept] = values[4];
                leftEdge[kept] = values[5];
                rightEdge[kept] = values[6];
                kept++;
            }
            if (kept < 3) { Warn(""); return; }
            Array.Resize(ref points, kept);
            Array.Resize(ref leftWidth, kept);
            Array.Resize(ref rightWidth, kept);
            Array.Resize(ref leftEdge, kept);
            Array.Resize(ref rightEdge, kept);

            // Right-of-travel vectors per point. A zero-length segment is treated as pointing
            // along +z, which gives (1, 0).
            Vector2[] rights = new Vector2[kept];
            for (int i = 0; i < kept; i++)
            {
                Vector3 edge = points[(i + 1) % kept] - points[i];
                Vector2 along = new Vector2(edge.x, edge.z);
                along = along.sqrMagnitude < 0.00000001f ? Vector2.up : along.normalized;
                // Perpendicular, right of travel.
                rights[i] = new Vector2(along.y, -along.x);
            }

            // The old map is destroyed so that BuildMap redraws it for the new bounds.
            CloseMap();
            s_Points = points;
            s_Rights = rights;
            s_LeftWidth = leftWidth;
            s_RightWidth = rightWidth;
            s_LeftEdge = leftEdge;
            s_RightEdge = rightEdge;
            s_LeftOuter = null;
            s_RightOuter = null;
            s_LeftProfile = null;
            s_RightProfile = null;
            s_Segment = -1;
            s_OnTrack = false;
            Note("" + kept + "");

            // Runoff that arrived before the course is applied now that the point count is known.
            if (s_PendingRunoff != null)
            {
                string pending = s_PendingRunoff;
                s_PendingRunoff = null;
                Runoff(pending);
            }
        }

        /// <summary>
        /// Where the walls really are out from each centreline point, and the ground's profile out to them.
        /// Held until the course has arrived.
        /// </summary>
        private static void Runoff(string text)
        {
            if (s_Points == null) { s_PendingRunoff = text; return; }

            CultureInfo culture = CultureInfo.InvariantCulture;
            // The profile sample spacing, then the points.
            int split = text.IndexOf('|');
            float spacing;
            if (split < 0 || !float.TryParse(text.Substring(0, split), NumberStyles.Float, culture, out spacing)
                || spacing < 0.05f) { Warn(""); return; }
            int count = s_Points.Length;
            // Walls start as copies of the surface widths, so points without an entry stay at the
            // surface edge.
            float[] left = (float[])s_LeftWidth.Clone();
            float[] right = (float[])s_RightWidth.Clone();
            float[][] leftProfile = new float[count][];
            float[][] rightProfile = new float[count][];
            int kept = 0;
            string[] parts = text.Substring(split + 1).Split(';');
            foreach (string part in parts)
            {
                string[] fields = part.Split(',');
                int index;
                if (fields.Length < 5 || !int.TryParse(fields[0], NumberStyles.Integer, culture, out index)) continue;
                if (index < 0 || index >= count) continue;
                float l; float r;
                if (!float.TryParse(fields[1], NumberStyles.Float, culture, out l)) continue;
                if (!float.TryParse(fields[2], NumberStyles.Float, culture, out r)) continue;
                // Never narrower than the surface edge; never absurd off bad data.
                left[index] = Mathf.Max(s_LeftWidth[index], Mathf.Min(l, 40f));
                // With a surface half-width of 5, a value of 3 gives 5 and a value of 55 gives 40.
                right[index] = Mathf.Max(s_RightWidth[index], Mathf.Min(r, 40f));
                // A bad profile field leaves null for that side, and Lookup then falls back to the
                // edge height.
                leftProfile[index] = Profile(fields[3]);
                rightProfile[index] = Profile(fields[4]);
                kept++;
            }
            // All runoff state is replaced together, even when no entry was kept.
            s_ProfileStep = spacing;
            s_LeftOuter = left;
            s_RightOuter = right;
            s_LeftProfile = leftProfile;
            s_RightProfile = rightProfile;
            Note("" + kept + "");
        }

        /// <summary>
        /// One space-separated run of heights, or null when the field is missing or holds
        /// something that is not a sensible number.
        /// </summary>
        private static float[] Profile(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            string[] parts = text.Split(' ');
            float[] row = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out row[i])
                    || float.IsNaN(row[i]) || Mathf.Abs(row[i]) >= 10f) return null;
            return row;
        }

        /// <summary>Hands a car's root to the package so its wheels are animated from its motion.</summary>
        public static void Watch(Transform root)
        {
            if (root == null) return;
            s_Pending.Add(root);
            Host();
        }

        /// <summary>Moves the avatar one frame by the stick and returns its velocity.</summary>
        public static Vector3 Advance(Vector3 stick, ref Vector3 position, ref Quaternion rotation,
            float deltaTime)
        {
            float now = Time.realtimeSinceStartup;
            // A placement is used at most once: it is applied if still fresh and cleared either
            // way.
            if (s_PlaceUntil > 0f)
            {
                if (now <= s_PlaceUntil)
                {
                    position = s_PlaceAt;
                    rotation = Quaternion.Euler(0f, s_PlaceYaw, 0f);
                    s_End = position;
                    // Forgetting the segment makes the next Constrain search the whole course from
                    // the new spot.
                    s_Segment = -1;
                    s_OnTrack = false;
                    s_Speed = 0f;
                    s_Touching = false;
                    Note("" + position.x.ToString("", CultureInfo.InvariantCulture)
                        + "" + position.z.ToString("", CultureInfo.InvariantCulture));
                }
                s_PlaceUntil = -1f;
            }

            int frame = Time.frameCount;
            float gap = now - s_LastStep;
            float error = (position - s_End).magnitude;
            // A break is a gap longer than s_Gap, or longer than StepGap with a frame skipped. A
            // 0.4 s gap across two frames resets; the same gap on the very next frame does not.
            bool step = gap > s_Gap || (frame - s_LastFrame > 1 && gap > StepGap);

            // The first call, a break, or a position more than JumpDistance from where Settle left
            // it all start from rest.
            if (s_LastStep < 0f || step || error > JumpDistance)
            {
                // Only resets from above 1 m/s are logged and counted.
                if (s_LastStep >= 0f && Mathf.Abs(s_Speed) > 1f)
                {
                    CultureInfo culture = CultureInfo.InvariantCulture;
                    s_Resets++;
                    Note("" + Mathf.RoundToInt(Mathf.Abs(s_Speed) * 3.6f) + ""
                        + (error > JumpDistance ? "" + error.ToString("", culture) + ""
                            : "" + gap.ToString("", culture) + ""));
                }
                s_Speed = 0f;
                s_Touching = false;
            }
            s_LastStep = now;
            s_LastFrame = frame;

            float rise = s_Speed;
            float steer;
            float push;
            JoinStick(stick, rise, out steer, out push);

            // Forward stick while reversing faster than 0.5 m/s brakes toward zero without passing
            // it. Otherwise it accelerates, with the gain falling with the square of the speed
            // share, down to 15%. At 18 of 36 m/s the share 0.5 gives 0.75; at 34 m/s the floor of
            // 0.15 applies.
            if (push > 0f)
            {
                if (rise < -0.5f) rise = Mathf.Min(0f, rise + s_Brake * push * deltaTime);
                else
                {
                    float share = rise / s_Max;
                    rise = rise + s_Accel * push * Mathf.Max(0.15f, 1f - share * share) * deltaTime;
                }
            }
            else if (push < 0f)
            {
                // Back stick brakes while moving forward faster than 0.5 m/s, and otherwise
                // reverses at 60% of the acceleration.
                if (rise > 0.5f) rise = Mathf.Max(0f, rise + s_Brake * push * deltaTime);
                else rise = rise + s_Accel * 0.6f * push * deltaTime;
            }
            else
            {
                // With no stick, the car loses s_Coast plus a term that grows with the square of
                // speed: at 20 m/s with the default 2, that is 2 + 0.6 = 2.6 m/s per second. A
                // speed smaller than one frame's loss stops at zero instead of changing sign.
                float coast = (s_Coast + 0.0015f * rise * rise) * deltaTime;
                rise = Mathf.Abs(rise) <= coast ? 0f : rise - Mathf.Sign(rise) * coast;
            }

            float travelled = Mathf.Abs(rise);
            // Wheel angle is 30 degrees times the lock, capped at 45; a lock of 2 gives 45.
            float angle = Mathf.Min(SteerMost, SteerDegrees * s_Steer) * Mathf.Deg2Rad;
            // Yaw rate from the bicycle model: speed times tan(angle) over the wheelbase. At 10
            // m/s with default settings this asks about 5.5 rad/s, while grip affords 24 / 10 =
            // 2.4, so the turn is held to 2.4 rad/s.
            float asked = Mathf.Max(travelled, PivotSpeed * Mathf.Abs(push)) * Mathf.Tan(angle) / WheelBase;
            float afford = s_Grip / Mathf.Max(travelled, 0.5f);
            // Steering hard beyond grip scrubs speed, by 12% of grip per second for each unit of
            // steer.
            if (asked > afford && Mathf.Abs(steer) > 0.3f)
                rise = rise - Mathf.Sign(rise) * Mathf.Abs(steer) * 0.12f * s_Grip * deltaTime;

            // Clamped after the scrub, so speed stays between -s_Reverse and s_Max.
            rise = Mathf.Clamp(rise, -s_Reverse, s_Max);

            if (Mathf.Abs(push) > 0.3f && Mathf.Abs(rise) < 1f) s_Stuck += deltaTime;

            // The turn direction flips in reverse, so the stick steers the way a car backing up
            // does.
            float steering = steer * Mathf.Min(asked, afford) * (rise < 0f ? -1f : 1f);
            s_CarPeak = Mathf.Max(s_CarPeak, Mathf.Abs(steering) * Mathf.Rad2Deg);

            // The heading is rebuilt from yaw alone, so any pitch or roll in the given rotation is
            // dropped.
            float heading = rotation.eulerAngles.y + steering * Mathf.Rad2Deg * deltaTime + s_Turn;
            s_Turn = 0f;
            rotation = Quaternion.Euler(0f, heading, 0f);
            s_Heading = heading;

            Vector3 travel = rotation * Vector3.forward * rise;
            position = position + travel * deltaTime;
            s_Speed = rise;
            s_Wanted = position;
            return travel;
        }

        /// <summary>Reads steering and throttle off the stick; on a phone, a stick pushed sideways
        /// asks for a lower speed instead of full throttle.</summary>
        private static void JoinStick(Vector3 stick, float speed, out float steer, out float push)
        {
            steer = Dead(stick.x);
            push = Dead(stick.z);
            if (!s_PhoneStick || !StreamingFiles.OnMobile) return;
            float tilt = Mathf.Min(1f, Mathf.Sqrt(stick.x * stick.x + stick.z * stick.z));
            if (tilt < DeadZone)
            {
                steer = 0f;
                push = 0f;
                return;
            }
            if (stick.z < -0.5f * tilt) return;
            float off = Mathf.Atan2(Mathf.Abs(stick.x), stick.z) * Mathf.Rad2Deg;
            if (off <= 45f)
            {
                push = tilt;
                return;
            }
            float target = s_Max * Mathf.Lerp(1f, s_Side, (off - 45f) / 45f);
            // With s_Max 36 and s_Side 0.45, a stick at 67.5 degrees targets 36 * 0.725 = 26.1
            // m/s. At 30 m/s the push is -1.3, clamped to -0.35.
            push = Mathf.Clamp((target - speed) / 3f, -0.35f, tilt);
        }

        /// <summary>Turns the camera after the car once nobody has touched it for a moment.</summary>
        public static void Chase(CameraVirtual camera, bool looking, float deltaTime)
        {
            float now = Time.realtimeSinceStartup;
            if (looking) s_LookedAt = now;
            if (camera == null || !Active || s_Chase <= 0f || !StreamingFiles.OnMobile || deltaTime <= 0f
                || now - s_LookedAt < ChaseWait)
            {
                Release();
                return;
            }
            bool follow = camera.GetFreelookMode() == CameraVirtual.eFreelookMode.Smart;
            // A change of mode or camera restarts the chase from the camera's current yaw.
            if (s_Chasing && (follow != s_ChaseFollow || camera != s_ChaseCamera)) Release();
            if (!s_Chasing)
            {
                s_Chasing = true;
                s_ChaseFollow = follow;
                s_ChaseCamera = camera;
                s_ChaseYaw = camera.GetFreelookYaw();
                s_ChaseTurn = 0f;
                Note("" + (follow ? "" : "") + ""
                    + Mathf.RoundToInt(Mathf.Abs(Mathf.DeltaAngle(s_ChaseYaw, s_Heading))).ToString() + "");
            }
            if (follow)
            {
                // Turns by the exponential share of the gap for this frame, at most s_Pan degrees
                // per second. With s_Chase 0.5 and a 1/60 s frame, the share is about 3.3% of the
                // gap.
                float most = s_Pan * deltaTime;
                float turn = Mathf.Clamp(Mathf.DeltaAngle(camera.GetFreelookYaw(), s_Heading)
                    * (1f - Mathf.Exp(-deltaTime / s_Chase)), -most, most);
                s_CameraPeak = Mathf.Max(s_CameraPeak, Mathf.Abs(turn) / deltaTime);
                camera.SetFreelookYaw(turn);
                return;
            }
            // s_Chase is the smooth time and s_Pan the top speed; s_ChaseTurn carries the damper's
            // velocity between calls.
            s_ChaseYaw = Mathf.SmoothDampAngle(s_ChaseYaw, s_Heading, ref s_ChaseTurn, s_Chase, s_Pan, deltaTime);
            s_CameraPeak = Mathf.Max(s_CameraPeak, Mathf.Abs(s_ChaseTurn));
            camera.SetFreelookYaw(s_ChaseYaw);
        }

        /// <summary>
        /// Sets 0 only when this chase began in Smart mode and the camera is still in it, then
        /// drops the camera.
        /// </summary>
        private static void Release()
        {
            if (s_Chasing && s_ChaseFollow && s_ChaseCamera != null
                && s_ChaseCamera.GetFreelookMode() == CameraVirtual.eFreelookMode.Smart)
                s_ChaseCamera.SetFreelookYaw(0f);
            s_Chasing = false;
            s_ChaseCamera = null;
        }

        /// <summary>Compares where the avatar was sent with where it ended up, and slides the car
        /// along a wall it ran into.</summary>
        public static void Settle(Vector3 start, Vector3 resolved, Quaternion rotation, float deltaTime)
        {
            Vector3 wanted = s_Wanted - start;
            Vector3 moved = resolved - start;
            wanted.y = 0f;
            moved.y = 0f;
            float length = wanted.sqrMagnitude;
            if (length > 1e-08f && deltaTime > 0f)
            {
                float share = Vector3.Dot(moved, wanted) / length;
                Vector3 lost = s_Wanted - resolved;
                lost.y = 0f;
                float blocked = lost.magnitude;
                if (share < 0.97f && blocked > 1e-05f)
                {
                    float now = Time.realtimeSinceStartup;
                    float held = s_Speed < 0f ? -1f : 1f;
                    Vector3 want = rotation * Vector3.forward * held;
                    Vector3 wall = lost / blocked;
                    // How squarely the car faces the wall: 0 along it, 1 head-on.
                    float into = Mathf.Clamp01(Vector3.Dot(want, wall));
                    // Taking away the part into the wall leaves the direction along it; its length
                    // is the sine of the angle off head-on.
                    Vector3 across = want - wall * Vector3.Dot(want, wall);
                    float alive = across.magnitude;
                    // Near head-on, the sideways part is too short to trust, so the tangent stored
                    // by Constrain is used instead.
                    Vector3 slide = alive > 0.05f ? across / alive : Along(want);
                    float reaching = Vector3.SignedAngle(want, slide, Vector3.up);
                    // A contact is fresh when the car is not already touching and the last contact
                    // ended more than TouchMemory ago.
                    bool fresh = !s_Touching && now - s_TouchedAt > TouchMemory;
                    float speed = Mathf.Abs(s_Speed);

                    // A fresh hit keeps the sideways share of speed and loses part of the head-on
                    // share by s_Wall: at 45 degrees with s_Wall 0.5, speed is multiplied by 0.71
                    // * (1 - 0.5 * 0.71), about 0.46. Continued contact caps speed at what was
                    // actually moved.
                    if (fresh)
                        speed *= alive * (1f - (1f - s_Wall) * into);
                    else
                        speed = Mathf.Min(speed, moved.magnitude / deltaTime);

                    // A clearly glancing first hit turns the heading fully onto the wall at once;
                    // otherwise the turn is rate-limited.
                    if (fresh && alive > 0.5f)
                    {
                        s_Turn += reaching;
                    }
                    else
                    {
                        float maximum = AlignRate * deltaTime;
                        s_Turn += Mathf.Clamp(reaching, -maximum, maximum);
                    }
                    // Speed keeps its sign, loses ScrapeDrag per second, and does not drop below
                    // zero.
                    s_Speed = held * Mathf.Max(0f, speed - ScrapeDrag * deltaTime);
                    s_Contact += deltaTime;
                    s_Touching = true;
                    s_TouchedAt = now;
                }
                else
                {
                    // Moving nearly as wanted ends the contact; a near-zero wanted move leaves it
                    // as it was.
                    s_Touching = false;
                }
            }
            s_End = resolved;
            s_EndSet = true;
        }

        /// <summary>
        /// Turns the frames counted since the last report into frames per second, and logs one line
        /// of the period's counters. The same counters go to the life client when there is one.
        /// Only the frame count is reset here; Animate clears the rest after calling this.
        /// </summary>
        private static void Report()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            int kmh = Mathf.RoundToInt(Mathf.Abs(s_Speed) * 3.6f);
            float now = Time.realtimeSinceStartup;
            int fps = Mathf.RoundToInt(s_Frames / Mathf.Max(0.001f, now - s_FramesSince));
            s_Frames = 0;
            s_FramesSince = now;
            string worst = s_WorstSegment >= 0
                ? "" + s_WorstSegment + "" + s_WorstAt.x.ToString("", culture) + ""
                    + s_WorstAt.z.ToString("", culture) + ""
                : string.Empty;
            int longest = Mathf.RoundToInt(s_Longest * 1000f);
            bool phone = s_PhoneStick && StreamingFiles.OnMobile;
            Note("" + ReportSeconds + "" + s_Pushes + "" + s_Largest.ToString("", culture) + "" + worst
                + "" + s_Contact.ToString("", culture) + "" + s_Stuck.ToString("", culture)
                + "" + s_Searches + "" + s_Off + "" + kmh + "" + fps + "" + s_LongFrames
                + "" + LongFrame.ToString("", culture) + "" + longest + "" + s_Resets
                + "" + (phone ? "" : "") + "" + (s_Chasing ? s_ChaseFollow ? "" : "" : "")
                + "" + Mathf.RoundToInt(s_CarPeak) + "" + Mathf.RoundToInt(s_CameraPeak)
                + "" + s_LastPosition.x.ToString("", culture) + "" + s_LastPosition.z.ToString("", culture)
                + "" + s_Segment);

            LifeClient client = GARRAREX.Services.LifeClient;
            if (client == null) return;
            client.NotifyRemoteNoPos("" + s_Pushes + "" + s_Largest.ToString("", culture) + "" + s_WorstSegment
                + "" + s_Contact.ToString("", culture) + "" + s_Stuck.ToString("", culture)
                + "" + s_Searches + "" + s_Off + "" + kmh + "" + s_Segment + "" + fps
                + "" + s_LongFrames + "" + longest + "" + s_Resets + "" + (phone ? 1 : 0)
                + "" + (s_Chasing ? s_ChaseFollow ? 2 : 1 : 0)
                + "" + Mathf.RoundToInt(s_CarPeak) + "" + Mathf.RoundToInt(s_CameraPeak), null);
        }

        /// <summary>
        /// Log callback. While capturing, it keeps messages with the own prefix and every error,
        /// assert and exception, passing the text through Query.Replace first. Foreign messages are
        /// keyed on their first 200 characters: after RepeatMost copies, further ones are only
        /// counted, and the first copy carries up to 800 characters of stack, also passed through
        /// Query.
        /// </summary>
        private static void Capture(string message, string stack, LogType type)
        {
            if (!s_Capturing || string.IsNullOrEmpty(message)) return;
            bool own = message.StartsWith("", StringComparison.Ordinal);
            bool failure = type == LogType.Exception || type == LogType.Assert || type == LogType.Error;
            if (!own && !failure) return;
            string text = Query.Replace(message, "");
            if (!own)
            {
                // Repeated messages are kept only a few times.
                string key = text.Length > 200 ? text.Substring(0, 200) : text;
                int seen;
                s_Repeats.TryGetValue(key, out seen);
                s_Repeats[key] = seen + 1;
                if (seen >= RepeatMost) return;
                if (seen == 0 && !string.IsNullOrEmpty(stack))
                    text = text + "" + Query.Replace(stack.Length > 800 ? stack.Substring(0, 800) : stack, "");
            }
            Add(DateTime.Now.ToString("", CultureInfo.InvariantCulture) + "" + text);
        }

        /// <summary>
        /// Logs the line, then keeps it directly in case the logger filters it.
        /// </summary>
        private static void Note(string text)
        {
            Debug.Log(text);
            Keep(text, LogType.Log);
        }

        private static void Warn(string text)
        {
            Debug.LogWarning(text);
            Keep(text, LogType.Warning);
        }

        /// <summary>Keeps a line the log callback will not see because logging is filtered.</summary>
        private static void Keep(string text, LogType type)
        {
            ILogger logger = Debug.unityLogger;
            // Only when the logger is off or the type is filtered; otherwise the log callback
            // receives the line.
            if (s_Capturing && (!logger.logEnabled || !logger.IsLogTypeAllowed(type)))
                Add(DateTime.Now.ToString("", CultureInfo.InvariantCulture) + "" + text);
        }

        /// <summary>
        /// Appends and then trims from the front, so the newest lines are kept when a cap is hit. A
        /// single line longer than the character cap leaves the list empty.
        /// </summary>
        private static void Add(string line)
        {
            s_Unsent.Add(line);
            s_UnsentSize += line.Length;
            while (s_Unsent.Count > UnsentLines || s_UnsentSize > UnsentChars)
            {
                s_UnsentSize -= s_Unsent[0].Length;
                s_Unsent.RemoveAt(0);
            }
        }

        /// <summary>Starts a log capture under an id, or flushes the running one.</summary>
        private static void Logging(string text)
        {
            if (text == "") { Flush(); return; }
            if (!text.StartsWith("", StringComparison.Ordinal)) return;
            string id = text.Substring(3).Trim();
            if (id.Length == 0 || id.Length > 80) return;
            foreach (char c in id)
                if (!char.IsLetterOrDigit(c) && c != '-' && c != '_') return;
            Flush();
            s_LogId = id;
            s_Capturing = true;
            s_HeaderSent = false;
            s_Repeats.Clear();
            s_FlushAt = Time.realtimeSinceStartup + FlushSeconds;
            Host();
            Note("" + id);
        }

        /// <summary>
        /// Does nothing without an id, and only marks a repeat while an upload is running.
        /// Otherwise it folds over-repeated messages into count lines. If anything is unsent, it
        /// posts the header (once per id), a status line and every unsent line as one UTF-8 body.
        /// Status 401 or 403 ends capture and drops the id. Any other failure puts the batch back
        /// in front and restores the header flag, but only if the id has not changed.
        /// </summary>
        private static void Flush()
        {
            if (string.IsNullOrEmpty(s_LogId)) return;
            if (s_Uploading) { s_FlushAgain = true; return; }

            List<string> folded = new List<string>();
            foreach (KeyValuePair<string, int> pair in s_Repeats)
                if (pair.Value > RepeatMost) folded.Add(pair.Key);
            foreach (string key in folded)
            {
                // Counts only the extra copies, then resets the count to RepeatMost so later
                // copies count from there; ten copies give a line with 7.
                Add("" + (s_Repeats[key] - RepeatMost).ToString() + "" + key);
                s_Repeats[key] = RepeatMost;
            }
            // No request is made when there is nothing to send.
            if (s_Unsent.Count == 0) return;

            CultureInfo culture = CultureInfo.InvariantCulture;
            StringBuilder body = new StringBuilder();
            if (!s_HeaderSent)
                body.Append("").Append(Application.version).Append("").Append(SystemInfo.deviceModel)
                    .Append("").Append(SystemInfo.operatingSystem).Append("").Append(SystemInfo.graphicsDeviceName)
                    .Append("").Append(Screen.width).Append('x').Append(Screen.height).Append('\n');
            body.Append("").Append(Active ? "" : "").Append("")
                .Append(Mathf.RoundToInt(Mathf.Abs(s_Speed) * 3.6f)).Append("").Append(s_Segment)
                .Append("").Append(s_LastPosition.x.ToString("", culture)).Append("")
                .Append(s_LastPosition.z.ToString("", culture)).Append("")
                .Append(s_Points != null ? s_Points.Length : 0).Append("");

            // The batch is copied out and the list cleared before sending, so lines logged during
            // the upload wait for the next flush.
            List<string> batch = new List<string>(s_Unsent);
            s_Unsent.Clear();
            s_UnsentSize = 0;
            foreach (string line in batch) body.Append(line).Append('\n');

            string id = s_LogId;
            // Whether this batch carries the header, so a failure can restore the flag.
            bool header = !s_HeaderSent;
            s_HeaderSent = true;
            HTTPRequest request = new HTTPRequest(new Uri(PrivateServer.ApiBase + "" + Uri.EscapeDataString(id)),
                HTTPMethods.Post, (HTTPRequest original, HTTPResponse response) =>
                {
                    s_Uploading = false;
                    // No response, as on a timeout or network error, counts as status 0 and is
                    // kept for the next flush.
                    int status = response != null ? response.StatusCode : 0;
                    if (status != 200 && id == s_LogId)
                    {
                        if (status == 401 || status == 403)
                        {
                            s_LogId = null;
                            s_Capturing = false;
                            Warn("" + status + "");
                        }
                        else
                        {
                            // Put the batch back so the next flush sends it again.
                            s_HeaderSent = !header;
                            s_Unsent.InsertRange(0, batch);
                            // The size is recounted for the reinserted batch; the Add below then
                            // trims the oldest lines if the caps are exceeded, so a long outage
                            // keeps only the newest.
                            s_UnsentSize = 0;
                            foreach (string line in s_Unsent) s_UnsentSize += line.Length;
                            Add("" + status + "");
                        }
                    }
                    // A flush asked for during the upload runs now that the upload flag is clear.
                    if (s_FlushAgain)
                    {
                        s_FlushAgain = false;
                        Flush();
                    }
                });
            // The post is neither served from cache nor followed to another address.
            request.DisableCache = true;
            request.MaxRedirects = 0;
            AssetSession.Attach(request);
            request.SetHeader("", "");
            request.RawData = Encoding.UTF8.GetBytes(body.ToString());
            request.Timeout = TimeSpan.FromSeconds(30);
            s_Uploading = true;
            request.Send();
        }

        /// <summary>The direction of the last wall pushed against, turned to point along the given direction.</summary>
        private static Vector3 Along(Vector3 direction)
        {
            Vector3 tangent = new Vector3(s_PushTangent.x, 0f, s_PushTangent.y);
            return Vector3.Dot(tangent, direction) >= 0f ? tangent : -tangent;
        }

        /// <summary>
        /// Counts frames and long frames, resets the drive if the room has changed away from the
        /// drive's room, and runs the timed log flush. It then adopts queued car roots, reports and
        /// clears the counters every ReportSeconds, and animates the wheels of each watched car.
        /// Cars whose root has been destroyed are dropped.
        /// </summary>
        internal static void Animate(float deltaTime)
        {
            s_Frames++;
            float now = Time.realtimeSinceStartup;
            // s_FrameAt starts at -1, so gaps are measured only from the second frame on.
            if (Active && s_FrameAt > 0f)
            {
                float gap = now - s_FrameAt;
                if (gap > LongFrame) s_LongFrames++;
                if (gap > s_Longest) s_Longest = gap;
            }
            s_FrameAt = now;

            // Skipped while the current room is unknown (-1).
            if ((Active || s_Capturing) && s_Room >= 0)
            {
                int here = RoomId();
                if (here >= 0 && here != s_Room) Leave();
            }

            if (s_LogId != null && Time.realtimeSinceStartup >= s_FlushAt)
            {
                s_FlushAt = Time.realtimeSinceStartup + FlushSeconds;
                Flush();
            }

            if (s_Pending.Count > 0)
            {
                for (int i = 0; i < s_Pending.Count; i++)
                    if (s_Pending[i] != null) Adopt(s_Pending[i]);
                s_Pending.Clear();
            }

            // s_ReportAt is 0 at first, so the first pass only schedules, and the first report
            // covers a full period.
            if (Active && Time.realtimeSinceStartup >= s_ReportAt)
            {
                if (s_ReportAt > 0f) Report();
                s_ReportAt = Time.realtimeSinceStartup + ReportSeconds;
                s_Pushes = 0;
                s_Largest = 0f;
                s_Searches = 0;
                s_Off = 0;
                s_Contact = 0f;
                s_Stuck = 0f;
                s_WorstSegment = -1;
                s_LongFrames = 0;
                s_Longest = 0f;
                s_Resets = 0;
                s_CarPeak = 0f;
                s_CameraPeak = 0f;
            }

            // A zero frame time would divide by zero in Wheels.
            if (deltaTime <= 0f) return;
            // Walks backwards so that removing a car does not skip the next one.
            for (int i = s_Cars.Count - 1; i >= 0; i--)
            {
                Car car = s_Cars[i];
                if (car.Root == null) s_Cars.RemoveAt(i);
                else Wheels(car, deltaTime);
            }
        }

        /// <summary>The race board, the speed line and the minimap.</summary>
        internal static void Draw()
        {
            if (Event.current == null || Event.current.type != EventType.Repaint) return;
            bool board = s_BoardAt >= 0f && s_Phase.Length > 0 && s_Phase != "";
            if (!board && !Active) return;
            Styles();

            Rect safe = Screen.safeArea;
            // The safe area counts from the bottom of the screen while GUI counts from the top, so
            // the top offset is the gap above the safe area.
            float top = Screen.height - safe.yMax;
            float unit = Mathf.Max(12f, safe.height * 0.03f);
            s_Text.fontSize = Mathf.RoundToInt(unit);
            s_Small.fontSize = Mathf.RoundToInt(unit * 0.8f);
            s_Big.fontSize = Mathf.RoundToInt(unit * 1.35f);
            s_Huge.fontSize = Mathf.RoundToInt(safe.height * 0.2f);
            float since = s_BoardAt >= 0f ? Time.realtimeSinceStartup - s_BoardAt : 0f;

            string me = Me();
            Row mine = null;
            int place = 0;
            // place is the local player's 1-based position in board order, and 0 when they have no
            // row.
            for (int i = 0; i < s_Rows.Count; i++)
            {
                if (s_Rows[i].Id == me)
                {
                    mine = s_Rows[i];
                    place = i + 1;
                    break;
                }
            }

            string headline = string.Empty;
            string detail = Active ? Mathf.RoundToInt(Mathf.Abs(s_Speed) * 3.6f).ToString() + "" : string.Empty;
            if (board && s_Phase == "")
            {
                headline = "";
            }
            else if (board && s_Phase == "")
            {
                if (mine != null && mine.Done >= 0f)
                {
                    headline = "" + Ordinal(place) + "" + Elapsed(mine.Done);
                }
                else if (mine != null)
                {
                    // The lap shown never exceeds the race's lap count.
                    headline = "" + Mathf.Min(mine.Lap, s_Laps).ToString() + "" + s_Laps.ToString() + ""
                        + Ordinal(place) + "" + s_Rows.Count.ToString() + "" + Elapsed(s_Clock + since);
                    if (mine.Current >= 0f) detail = Join(detail, "" + Elapsed(mine.Current + since));
                }
                else
                {
                    headline = "" + s_Round.ToString() + "" + s_Rounds.ToString() + "" + Elapsed(s_Clock + since);
                }
                if (mine != null && mine.Best >= 0f) detail = Join(detail, "" + Elapsed(mine.Best));
                // The time left is shown only during the last minute.
                float remaining = s_Left - since;
                if (remaining > 0f && remaining <= 60f)
                    detail = Join(detail, Mathf.CeilToInt(remaining).ToString() + "");
            }
            else if (board && s_Phase == "")
            {
                headline = "" + s_Round.ToString() + "" + s_Rounds.ToString() + "";
            }

            // The panel is 62% of the safe width, but at most 26 font units wide.
            float width = Mathf.Min(safe.width * 0.62f, unit * 26f);
            float left = safe.xMin + (safe.width - width) * 0.5f;
            float y = top + safe.height * 0.11f;
            // Panel height in font units: 0.9 for the event line, 1.45 for the headline and 1.1
            // for the detail, plus 0.6 of padding.
            float lines = (s_Event.Length > 0 ? 0.9f : 0f) + (headline.Length > 0 ? 1.45f : 0f)
                + (detail.Length > 0 ? 1.1f : 0f);
            if (lines > 0f)
            {
                GUI.DrawTexture(new Rect(left, y, width, unit * (lines + 0.6f)), s_Shade);
                float row = y + unit * 0.3f;
                if (s_Event.Length > 0)
                {
                    Label(new Rect(left, row, width, unit * 0.9f), s_Event, s_Small);
                    row += unit * 0.9f;
                }
                if (headline.Length > 0)
                {
                    Label(new Rect(left, row, width, unit * 1.45f), headline, s_Big);
                    row += unit * 1.45f;
                }
                if (detail.Length > 0)
                    Label(new Rect(left, row, width, unit * 1.1f), detail, s_Text);
            }

            if (board && s_Phase == "" && s_Count > 0)
                Label(new Rect(safe.xMin, top + safe.height * 0.32f, safe.width, safe.height * 0.26f),
                    s_Count.ToString(), s_Huge);
            if (board && s_Rows.Count > 0 && s_Phase != "")
                Board(safe.xMin + unit * 0.5f, top + safe.height * 0.24f, unit, me);
            if (board || Active)
                DrawMap(safe, top, unit, me);
        }

        /// <summary>
        /// The map is a square, 30% of the smaller safe dimension, at the top right. Other racers
        /// who are not out and have a sighting are drawn from the last row up, so higher-placed
        /// racers end up on top. The local car is drawn at s_End as a white ring under its own
        /// colour.
        /// </summary>
        private static void DrawMap(Rect safe, float top, float unit, string me)
        {
            if (!BuildMap()) return;
            float size = Mathf.Min(safe.height * MapShare, safe.width * MapShare);
            Rect area = new Rect(safe.xMax - size - unit * 0.5f, top + safe.height * 0.24f, size, size);
            GUI.DrawTexture(area, s_Shade);
            GUI.DrawTexture(area, s_Map);
            Color before = GUI.color;
            float dot = Mathf.Max(6f, size * 0.045f);
            // White when the local player has no row.
            Color own = Color.white;
            for (int i = s_Rows.Count - 1; i >= 0; i--)
            {
                Row rider = s_Rows[i];
                if (rider.Id == me)
                {
                    own = rider.Colour;
                }
                else
                {
                    Vector3 seen;
                    if (!rider.Out && s_Seen.TryGetValue(rider.Id, out seen))
                        Dot(area, seen, rider.Colour, dot);
                }
            }
            if (Active && s_EndSet)
            {
                Dot(area, s_End, Color.white, dot * 1.7f);
                Dot(area, s_End, own, dot * 1.2f);
            }
            GUI.color = before;
        }

        private static void Dot(Rect area, Vector3 world, Color colour, float size)
        {
            // World x and z become shares of the map square; z grows upward, so it is flipped for
            // GUI rows.
            float x = (world.x - s_MapMinX) / s_MapSpan;
            float z = (world.z - s_MapMinZ) / s_MapSpan;
            GUI.color = colour;
            GUI.DrawTexture(new Rect(area.x + x * area.width - size * 0.5f,
                area.y + (1f - z) * area.height - size * 0.5f, size, size), s_Dot);
        }

        /// <summary>Draws the course into the minimap texture once it is known.</summary>
        private static bool BuildMap()
        {
            if (s_Map != null) return true;
            if (s_Points == null || s_Points.Length < 3 || s_Rights == null) return false;

            // Bounds from the points, so the map covers the whole course.
            float minX = float.MaxValue; float maxX = float.MinValue;
            float minZ = float.MaxValue; float maxZ = float.MinValue;
            foreach (Vector3 point in s_Points)
            {
                minX = Mathf.Min(minX, point.x);
                maxX = Mathf.Max(maxX, point.x);
                minZ = Mathf.Min(minZ, point.z);
                maxZ = Mathf.Max(maxZ, point.z);
            }

            s_MapSpan = Mathf.Max(1f, Mathf.Max(maxX - minX, maxZ - minZ) * 1.1f);
            s_MapMinX = (minX + maxX - s_MapSpan) * 0.5f;
            s_MapMinZ = (minZ + maxZ - s_MapSpan) * 0.5f;

            Color32[] pixels = new Color32[MapPixels * MapPixels];
            Plot(pixels, MapEdge, new Color32(12, 14, 28, 235));
            Plot(pixels, MapCore, new Color32(232, 235, 245, 255));

            // The start line across the first point.
            Vector3 start = s_Points[0];
            Vector2 right = s_Rights[0];
            // The start line's half-length is the wider side plus two map pixels, stamped every
            // half pixel.
            float half = Mathf.Max(s_LeftWidth[0], s_RightWidth[0]) + s_MapSpan / MapPixels * 2f;
            for (float across = -half; across <= half; across += s_MapSpan / MapPixels * 0.5f)
            {
                Vector2 at = ToMap(new Vector3(start.x + right.x * across, start.y, start.z + right.y * across));
                Fill(pixels, Mathf.RoundToInt(at.x), Mathf.RoundToInt(at.y), 1, new Color32(226, 61, 74, 255));
            }

            s_Map = new Texture2D(MapPixels, MapPixels, TextureFormat.RGBA32, false);
            s_Map.wrapMode = TextureWrapMode.Clamp;
            s_Map.SetPixels32(pixels);
            // Passing true frees the CPU copy of the pixels once uploaded.
            s_Map.Apply(false, true);

            // The dot texture does not depend on the course, so it is built only once.
            if (s_Dot == null)
            {
                Color32[] dot = new Color32[DotPixels * DotPixels];
                float middle = DotPixels / 2f - 0.5f;
                for (int y = 0; y < DotPixels; y++)
                {
                    for (int x = 0; x < DotPixels; x++)
                    {
                        float distance = Mathf.Sqrt((x - middle) * (x - middle) + (y - middle) * (y - middle))
                            / (DotPixels / 2f);
                        dot[y * DotPixels + x] = new Color32(255, 255, 255,
                            (byte)Mathf.RoundToInt(255f * Mathf.Clamp01((1f - distance) * 6f)));
                    }
                }
                s_Dot = new Texture2D(DotPixels, DotPixels, TextureFormat.RGBA32, false);
                s_Dot.SetPixels32(dot);
                s_Dot.Apply(false, true);
            }
            Note("" + s_MapSpan.ToString("") + "");
            return true;
        }

        /// <summary>Draws the course line with a brush of the given radius.</summary>
        private static void Plot(Color32[] pixels, int radius, Color32 colour)
        {
            int count = s_Points.Length;
            for (int i = 0; i < count; i++)
            {
                Vector2 from = ToMap(s_Points[i]);
                Vector2 to = ToMap(s_Points[(i + 1) % count]);
                // One stamp per map pixel of length, so the line has no gaps.
                int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to)));
                for (int s = 0; s <= steps; s++)
                {
                    Vector2 at = Vector2.Lerp(from, to, (float)s / steps);
                    Fill(pixels, Mathf.RoundToInt(at.x), Mathf.RoundToInt(at.y), radius, colour);
                }
            }
        }

        /// <summary>
        /// Map pixel coordinates; row 0 is the bottom of the texture.
        /// </summary>
        private static Vector2 ToMap(Vector3 point)
        {
            return new Vector2((point.x - s_MapMinX) / s_MapSpan * MapPixels,
                               (point.z - s_MapMinZ) / s_MapSpan * MapPixels);
        }

        /// <summary>
        /// Fills a disc of the given radius, clipped at the texture edges.
        /// </summary>
        private static void Fill(Color32[] pixels, int middleX, int middleY, int radius,
            Color32 colour)
        {
            for (int dy = -radius; dy <= radius; dy++)
            {
                int y = middleY + dy;
                if (y < 0 || y >= MapPixels) continue;
                for (int dx = -radius; dx <= radius; dx++)
                {
                    int x = middleX + dx;
                    if (x < 0 || x >= MapPixels) continue;
                    if (dx * dx + dy * dy > radius * radius) continue;
                    pixels[y * MapPixels + x] = colour;
                }
            }
        }

        /// <summary>
        /// Destroys the map texture so that the next BuildMap makes a new one.
        /// </summary>
        private static void CloseMap()
        {
            if (s_Map != null) { UnityEngine.Object.Destroy(s_Map); s_Map = null; }
        }

        /// <summary>The standings, one row per racer.</summary>
        private static void Board(float x, float y, float unit, string me)
        {
            int shown = Mathf.Min(BoardRows, s_Rows.Count);
            float width = unit * 12.5f;
            float row = unit * 1.15f;
            GUI.DrawTexture(new Rect(x, y, width, row * shown + unit * 0.4f), s_Shade);
            Color before = s_Small.normal.textColor;
            for (int i = 0; i < shown; i++)
            {
                Row rider = s_Rows[i];
                string state = rider.Done >= 0f ? Elapsed(rider.Done) : rider.Out ? ""
                    : "" + Mathf.Min(rider.Lap, s_Laps).ToString();
                string name = rider.Name;
                if (name.Length > 14) name = name.Substring(0, Window) + "";

                // The racer's own colour as a bar beside the name.
                Color tint = GUI.color;
                GUI.color = rider.Colour;
                GUI.DrawTexture(new Rect(x + unit * 0.12f, y + unit * 0.2f + row * i + row * 0.22f,
                    unit * 0.2f, row * 0.56f), Texture2D.whiteTexture);
                GUI.color = tint;

                s_Small.normal.textColor = rider.Id == me ? new Color(1f, 0.85f, 0.3f)
                    : rider.Out ? new Color(0.7f, 0.7f, 0.7f) : Color.white;
                s_Small.alignment = TextAnchor.MiddleLeft;
                Label(new Rect(x + unit * 0.4f, y + unit * 0.2f + row * i, width * 0.68f, row),
                    (i + 1).ToString() + "" + name, s_Small);
                s_Small.alignment = TextAnchor.MiddleRight;
                Label(new Rect(x + width * 0.55f, y + unit * 0.2f + row * i, width * 0.42f, row), state, s_Small);
            }
            s_Small.normal.textColor = before;
            s_Small.alignment = TextAnchor.MiddleCenter;
        }

        /// <summary>Drive settings from the controlling phone: name=value pairs separated by ';'.</summary>
        private static void Control(string text)
        {
            if (text == "") { Announce(); return; }
            if (text == "") { Stop(""); Flush(); return; }
            if (text.StartsWith("", StringComparison.Ordinal)) { Place(text); return; }
            if (!text.StartsWith("", StringComparison.Ordinal)) { Warn("" + text); return; }

            foreach (string part in text.Split(';'))
            {
                int at = part.IndexOf('=');
                float value;
                if (at <= 0 || !float.TryParse(part.Substring(at + 1), NumberStyles.Float,
                    CultureInfo.InvariantCulture, out value) || float.IsNaN(value) || float.IsInfinity(value))
                    continue;
                string key = part.Substring(0, at);
                if (key == "") s_Max = Mathf.Clamp(value, 1f, 80f);
                else if (key == "") s_Accel = Mathf.Clamp(value, 0.5f, 60f);
                else if (key == "") s_Brake = Mathf.Clamp(value, 1f, 100f);
                else if (key == "") s_Reverse = Mathf.Clamp(value, 0f, 30f);
                else if (key == "") s_Grip = Mathf.Clamp(value, 1f, 100f);
                else if (key == "") s_Steer = Mathf.Clamp(value, 0.1f, 3f);
                else if (key == "") s_Coast = Mathf.Clamp(value, 0f, 20f);
                else if (key == "") s_Wall = Mathf.Clamp01(value);
                else if (key == "") SendInterval = Mathf.Clamp(value, 0.05f, 1f);
                else if (key == "") s_Lift = Mathf.Clamp(value, 0f, 0.5f);
                else if (key == "") s_Half = Mathf.Clamp(value, 0.2f, 1.5f);
                else if (key == "") s_View = Mathf.Clamp(value, 1f, 3f);
                else if (key == "") s_PhoneStick = value >= 0.5f;
                else if (key == "") s_Side = Mathf.Clamp(value, 0.2f, 1f);
                else if (key == "") s_Pan = Mathf.Clamp(value, 20f, 720f);
                else if (key == "") s_Chase = Mathf.Clamp(value, 0f, 3f);
                else if (key == "") s_Gap = Mathf.Clamp(value, 0.5f, 10f);
            }

            if (!Active)
            {
                s_Speed = 0f;
                s_LastStep = -1f;
                s_Touching = false;
                s_Frames = 0;
                s_FramesSince = Time.realtimeSinceStartup;
            }
            Active = true;
            Host();
            Note("" + s_Max + "" + s_Accel + "" + s_Brake + "" + s_Grip + "" + s_Steer + "" + SendInterval
                + "" + s_Half + "" + s_View + ""
                + (s_PhoneStick && StreamingFiles.OnMobile ? "" + s_Side + "" : "")
                + "" + (s_Chase > 0f && StreamingFiles.OnMobile ? s_Chase + "" + s_Pan + "" : "")
                + "" + s_Gap + "");
        }

        /// <summary>Where the next drive starts: position and heading, name=value pairs separated by ';'.</summary>
        private static void Place(string text)
        {
            float x = float.NaN; float y = float.NaN;
            float z = float.NaN; float yaw = float.NaN;
            foreach (string part in text.Split(';'))
            {
                int at = part.IndexOf('=');
                float value;
                if (at <= 0 || !float.TryParse(part.Substring(at + 1), NumberStyles.Float,
                    CultureInfo.InvariantCulture, out value) || float.IsInfinity(value)) continue;
                string key = part.Substring(0, at);
                if (key == "") x = value;
                else if (key == "") y = value;
                else if (key == "") z = value;
                else if (key == "") yaw = value;
            }

            if (float.IsNaN(x) || float.IsNaN(y) || float.IsNaN(z) || float.IsNaN(yaw))
            {
                Warn("" + text);
                return;
            }

            s_PlaceAt = new Vector3(x, y, z);
            s_PlaceYaw = yaw;
            s_PlaceUntil = Time.realtimeSinceStartup + PlaceSeconds;
        }

        /// <summary>The race board as JSON, or the key that clears it.</summary>
        private static void Race(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                s_Phase = string.Empty;
                s_Event = string.Empty;
                s_Rows.Clear();
                s_Racers.Clear();
                s_Seen.Clear();
                s_BoardAt = -1f;
                return;
            }

            Dictionary<string, object> board = HSMiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
            if (board == null) { Warn("" + text); return; }

            s_Phase = Text(board, "");
            s_Event = Text(board, "");
            // The casts truncate, so 2.9 becomes 2.
            s_Round = (int)Number(board, "", 0f);
            s_Rounds = (int)Number(board, "", 0f);
            s_Laps = (int)Number(board, "", 0f);
            s_Count = (int)Number(board, "", 0f);
            s_Clock = Number(board, "", 0f);
            s_Left = Number(board, "", 0f);
            // Arrival time, from which Draw runs the clock and the countdown forward.
            s_BoardAt = Time.realtimeSinceStartup;
            s_Rows.Clear();

            object value;
            if (board.TryGetValue("", out value))
            {
                List<object> list = value as List<object>;
                if (list != null)
                {
                    foreach (object entry in list)
                    {
                        Dictionary<string, object> rider = entry as Dictionary<string, object>;
                        if (rider == null) continue;
                        object raw;
                        // Only a real boolean true marks a rider as out.
                        bool gone = rider.TryGetValue("", out raw) && raw is bool && (bool)raw;
                        s_Rows.Add(new Row
                        {
                            Id = Text(rider, ""), Name = Text(rider, ""),
                            Lap = (int)Number(rider, "", 1f),
                            Done = Number(rider, "", -1f), Best = Number(rider, "", -1f),
                            Current = Number(rider, "", -1f),
                            Out = gone,
                            Colour = Tint(Text(rider, ""))
                        });
                    }
                }
            }

            // Racers still in the race, apart from the local player.
            s_Racers.Clear();
            // The racer set is filled only in three phases and stays empty in the rest.
            if (s_Phase == "" || s_Phase == "" || s_Phase == "")
            {
                string me = Me();
                foreach (Row row in s_Rows)
                    if (!row.Out && row.Id != me) s_Racers.Add(row.Id);
            }

            Host();
        }

        /// <summary>
        /// Sends a notice through the life client, and warns when there is none.
        /// </summary>
        private static void Announce()
        {
            LifeClient client = GARRAREX.Services.LifeClient;
            if (client == null) { Warn(""); return; }
            client.NotifyRemoteNoPos("", null);
            Note("");
        }

        /// <summary>
        /// Ends driving and clears motion, placement, contact, segment memory and the camera chase;
        /// the course, board and settings are kept. s_TouchedAt of -10 makes the next wall contact
        /// fresh.
        /// </summary>
        private static void Stop(string why)
        {
            if (Active) Note("" + why);
            Active = false;
            s_Speed = 0f;
            s_LastStep = -1f;
            s_Touching = false;
            s_TouchedAt = -10f;
            s_Turn = 0f;
            s_PlaceUntil = -1f;
            s_Segment = -1;
            s_OnTrack = false;
            s_EndSet = false;
            s_LastFrame = -1;
            Release();
        }

        private static void Listen()
        {
            if (s_Listening) return;
            s_Listening = true;
            Application.logMessageReceived += Capture;
        }

        /// <summary>
        /// Makes one object that survives scene loads, with a DriveHost component, and hooks the
        /// log callback as well.
        /// </summary>
        private static void Host()
        {
            Listen();
            if (s_Host != null) return;
            s_Host = new GameObject("");
            UnityEngine.Object.DontDestroyOnLoad(s_Host);
            s_Host.AddComponent<DriveHost>();
        }

        /// <summary>Finds a car's steering and spinning wheel transforms by name.</summary>
        private static void Adopt(Transform root)
        {
            Car car = null;
            foreach (Transform part in root.GetComponentsInChildren<Transform>(true))
            {
                string name = part.name;
                bool steers = name.StartsWith("", StringComparison.Ordinal);
                bool spins = name.StartsWith("", StringComparison.Ordinal);
                if (!steers && !spins) continue;
                // Corner indices 0 and 1 are the front pair, as Axles and Wheels treat them.
                int corner = Array.IndexOf(Corners, name.Substring(name.LastIndexOf('_') + 1));
                if (corner < 0) continue;
                if (car == null) car = new Car { Root = root };
                if (steers)
                {
                    car.Steer[corner] = part;
                }
                else
                {
                    car.Spin[corner] = part;
                    MeshFilter filter = part.GetComponent<MeshFilter>();
                    if (filter != null && filter.sharedMesh != null)
                        car.Radius = Mathf.Max(0.05f, filter.sharedMesh.bounds.extents.y);
                }
            }
            if (car != null)
            {
                car.Base = Axles(car);
                s_Cars.Add(car);
                Note("" + root.name + "" + car.Base.ToString("") + "" + car.Radius.ToString("") + "");
            }
        }

        /// <summary>Distance between the front and rear steering transforms, or the default.</summary>
        private static float Axles(Car car)
        {
            float front = 0f;
            float back = 0f;
            int fronts = 0;
            int backs = 0;
            for (int i = 0; i < 4; i++)
            {
                if (car.Steer[i] == null) continue;
                float z = car.Root.InverseTransformPoint(car.Steer[i].position).z;
                if (i < 2) { front += z; fronts++; }
                else { back += z; backs++; }
            }
            if (fronts == 0 || backs == 0) return WheelBase;
            float span = Mathf.Abs(front / fronts - back / backs);
            return span > 0.2f ? span : WheelBase;
        }

        /// <summary>Rolls and steers a car's wheels from how its root moved since the last frame.</summary>
        private static void Wheels(Car car, float deltaTime)
        {
            Vector3 at = car.Root.position;
            float yaw = car.Root.eulerAngles.y;
            if (!car.Primed)
            {
                car.Primed = true;
                car.Last = at;
                car.Heading = yaw;
                return;
            }
            Vector3 moved = at - car.Last;
            float turned = Mathf.DeltaAngle(car.Heading, yaw);
            car.Last = at;
            car.Heading = yaw;
            // A jump of more than two metres is a teleport, not driving.
            if (moved.sqrMagnitude > 4f) return;

            float forward = Vector3.Dot(moved, car.Root.forward);
            float scale = Mathf.Max(0.01f, car.Root.lossyScale.y);
            car.Rolled = Mathf.Repeat(car.Rolled + forward / (car.Radius * scale) * Mathf.Rad2Deg, 360f);
            float speed = forward / deltaTime;
            float target = 0f;
            // Below 0.5 m/s the target is straight, because the yaw rate over speed would grow
            // without bound.
            if (Mathf.Abs(speed) > 0.5f)
                target = Mathf.Clamp(Mathf.Atan(turned * Mathf.Deg2Rad / deltaTime * car.Base * scale / speed)
                    * Mathf.Rad2Deg, -WheelSteerMost, WheelSteerMost);
            // Easing that does not depend on frame rate: about 18% of the gap at 60 frames per
            // second.
            car.Turned = Mathf.Lerp(car.Turned, target, 1f - Mathf.Exp(-SteerFollow * deltaTime));

            Quaternion roll = Quaternion.Euler(car.Rolled, 0f, 0f);
            Quaternion steer = Quaternion.Euler(0f, car.Turned, 0f);
            for (int i = 0; i < 4; i++)
            {
                if (car.Spin[i] != null) car.Spin[i].localRotation = roll;
                // Only the two front corners steer; every corner with a spinning wheel rolls.
                if (i < 2 && car.Steer[i] != null) car.Steer[i].localRotation = steer;
            }
        }

        /// <summary>
        /// Builds the shade texture and the styles once; the other styles copy the base label
        /// style, and the huge one is gold.
        /// </summary>
        private static void Styles()
        {
            if (s_Text != null) return;
            s_Shade = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            s_Shade.SetPixel(0, 0, new Color(0.05f, 0.06f, 0.12f, 0.62f));
            s_Shade.Apply();

            s_Text = new GUIStyle(GUI.skin.label);
            s_Text.alignment = TextAnchor.MiddleCenter;
            s_Text.fontStyle = FontStyle.Bold;
            s_Text.clipping = TextClipping.Clip;
            s_Text.normal.textColor = Color.white;
            s_Small = new GUIStyle(s_Text);
            s_Big = new GUIStyle(s_Text);
            s_Huge = new GUIStyle(s_Text);
            s_Huge.normal.textColor = new Color(1f, 0.85f, 0.3f);
        }

        /// <summary>A label with a drop shadow.</summary>
        private static void Label(Rect area, string text, GUIStyle style)
        {
            Color colour = style.normal.textColor;
            style.normal.textColor = new Color(0f, 0f, 0f, 0.75f);
            float offset = Mathf.Max(1f, style.fontSize * 0.06f);
            GUI.Label(new Rect(area.x + offset, area.y + offset, area.width, area.height), text, style);
            style.normal.textColor = colour;
            GUI.Label(area, text, style);
        }

        /// <summary>
        /// Empty when there is no user or the lookup throws.
        /// </summary>
        private static string Me()
        {
            try { return GARRAREX.Services.User?.DratavanID ?? string.Empty; }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Clamps to -1..1, then zeroes anything inside the dead zone.
        /// </summary>
        private static float Dead(float value)
        {
            value = Mathf.Clamp(value, -1f, 1f);
            return Mathf.Abs(value) < DeadZone ? 0f : value;
        }

        /// <summary>
        /// Skips the separator when the first part is empty.
        /// </summary>
        private static string Join(string first, string second)
        {
            return first.Length == 0 ? second : first + "" + second;
        }

        /// <summary>A time in minutes, seconds and tenths.</summary>
        private static string Elapsed(float seconds)
        {
            int tenths = Mathf.RoundToInt(Mathf.Max(0f, seconds) * 10f);
            int minutes = tenths / 600;
            int rest = tenths % 600;
            return minutes.ToString() + "" + (rest / 10).ToString("") + "" + (rest % 10).ToString();
        }

        /// <summary>
        /// 11, 12 and 13 in any hundred keep the default suffix; otherwise a last digit of 1, 2 or
        /// 3 picks a special one.
        /// </summary>
        private static string Ordinal(int place)
        {
            string suffix = "";
            if (place % 100 < 11 || place % 100 > 13)
            {
                switch (place % 10)
                {
                    case 1: suffix = ""; break;
                    case 2: suffix = ""; break;
                    case 3: suffix = ""; break;
                }
            }
            return place.ToString() + suffix;
        }

        /// <summary>
        /// A missing or null value gives an empty string.
        /// </summary>
        private static string Text(Dictionary<string, object> data, string key)
        {
            object value;
            if (!data.TryGetValue(key, out value) || value == null) return string.Empty;
            return value.ToString();
        }

        /// <summary>
        /// White when the text is empty or is not an HTML colour.
        /// </summary>
        private static Color Tint(string text)
        {
            Color colour;
            if (!string.IsNullOrEmpty(text) && ColorUtility.TryParseHtmlString(text, out colour)) return colour;
            return Color.white;
        }

        /// <summary>
        /// The fallback is returned for a missing or null value and for one that does not convert.
        /// </summary>
        private static float Number(Dictionary<string, object> data, string key, float fallback)
        {
            object value;
            if (!data.TryGetValue(key, out value) || value == null) return fallback;
            try { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return fallback; }
        }

        private static readonly Regex Query = new Regex("");
        private static readonly string[] Corners = { "", "", "", "" };

        /// <summary>
        /// Roots waiting for Animate to adopt, the cars whose wheels are animated, and the board
        /// rows in standing order.
        /// </summary>
        private static readonly List<Transform> s_Pending = new List<Transform>();
        private static readonly List<Car> s_Cars = new List<Car>();
        private static readonly List<Row> s_Rows = new List<Row>();
        /// <summary>
        /// Ids of racers still in the race, without the local player.
        /// </summary>
        private static readonly HashSet<string> s_Racers = new HashSet<string>();

        /// <summary>
        /// Profile sample spacing in metres, set by Runoff.
        /// </summary>
        private static float s_ProfileStep = 0.5f;
        /// <summary>
        /// -10 so that the first contact counts as fresh.
        /// </summary>
        private static float s_TouchedAt = -10f;
        /// <summary>
        /// -1 means no placement is waiting.
        /// </summary>
        private static float s_PlaceUntil = -1f;
        /// <summary>
        /// Wall direction used by Along before any push has happened.
        /// </summary>
        private static Vector2 s_PushTangent = Vector2.up;
        private static int s_WorstSegment = -1;

        // Held until the next upload.
        private static readonly List<string> s_Unsent = new List<string>();
        /// <summary>
        /// Copies seen of each foreign message, keyed on its first 200 characters.
        /// </summary>
        private static readonly Dictionary<string, int> s_Repeats = new Dictionary<string, int>();

        /// <summary>
        /// Last matched segment index; -1 makes Constrain search the whole course.
        /// </summary>
        private static int s_Segment = -1;
        /// <summary>
        /// Metres added above the ground height that Constrain sets.
        /// </summary>
        private static float s_Lift = 0.02f;
        /// <summary>
        /// Half the car's width, taken off the wall distance to give each strip's limit.
        /// </summary>
        private static float s_Half = 0.45f;
        /// <summary>
        /// Camera reach setting, given out through CameraReach while driving.
        /// </summary>
        private static float s_View = 1f;
        /// <summary>
        /// Last sighting of each player, drawn on the minimap.
        /// </summary>
        private static readonly Dictionary<string, Vector3> s_Seen = new Dictionary<string, Vector3>();
        /// <summary>
        /// Side of the minimap square in metres, set by BuildMap.
        /// </summary>
        private static float s_MapSpan = 1f;
        private static float s_Max = 36f;      // metres per second, the stick at full
        /// <summary>
        /// Metres per second per second at full stick from rest.
        /// </summary>
        private static float s_Accel = 9f;
        /// <summary>
        /// Metres per second per second of braking at full opposite stick.
        /// </summary>
        private static float s_Brake = 22f;
        /// <summary>
        /// Top reverse speed in metres per second.
        /// </summary>
        private static float s_Reverse = 6f;
        private static float s_Grip = 24f;     // metres per second per second at full lock
        private static float s_Steer = 1f;     // lock, scales the angle above
        private static float s_Coast = 2f;     // metres per second lost per second at rest
        /// <summary>
        /// How much of the head-on share of speed survives a fresh wall hit: 1 keeps the sideways
        /// share in full, 0 loses the most.
        /// </summary>
        private static float s_Wall = 0.5f;
        /// <summary>
        /// -1 means no Advance since the drive was stopped.
        /// </summary>
        private static float s_LastStep = -1f;
        private static bool s_PhoneStick = true;
        /// <summary>
        /// Share of s_Max targeted with the phone stick fully sideways.
        /// </summary>
        private static float s_Side = 0.45f;
        /// <summary>
        /// Smooth time in seconds for the camera chase; 0 turns the chase off.
        /// </summary>
        private static float s_Chase = 0.5f;
        /// <summary>
        /// Seconds between Advance calls that always count as a break in driving.
        /// </summary>
        private static float s_Gap = 1.5f;
        /// <summary>
        /// Frame of the last Advance, for the skipped-frame test.
        /// </summary>
        private static int s_LastFrame = -1;
        /// <summary>
        /// Time of the last look input; -10 lets the chase start at once.
        /// </summary>
        private static float s_LookedAt = -10f;
        /// <summary>
        /// Time of the last Animate, for measuring frame gaps.
        /// </summary>
        private static float s_FrameAt = -1f;
        /// <summary>
        /// Top camera turn rate in degrees per second.
        /// </summary>
        private static float s_Pan = 90f;

        // The room the drive settings arrived in.
        private static int s_Room = -1;

        /// <summary>
        /// Race phase and event line from the last board; empty when there is no board.
        /// </summary>
        private static string s_Phase = string.Empty;
        private static string s_Event = string.Empty;
        /// <summary>
        /// Arrival time of the last board; -1 when none is shown.
        /// </summary>
        private static float s_BoardAt = -1f;

        /// <summary>Seconds between drive packets.</summary>
        public static float SendInterval { get; private set; } = 0.2f;

        /// <summary>A car whose wheels are animated from its motion.</summary>
        private sealed class Car
        {
            public Transform Root;
            public Vector3 Last;
            public float Heading;
            public bool Primed;
            public float Rolled;
            public float Turned;
            public readonly Transform[] Steer = new Transform[4];
            public readonly Transform[] Spin = new Transform[4];
            public float Radius = DefaultRadius;
            public float Base = 1.05f;
        }

        /// <summary>One course segment as seen from a point.</summary>
        private struct Strip
        {
            public int Index;
            public Vector3 Middle;
            public float Reach;
            public float Limit;
            public float Width;
            public float Outer;
            public float T;
            public bool Right;
            public float Edge;
            /// <summary>
            /// Rises linearly from the centreline to the full Edge 0.6 m short of the surface edge,
            /// and stays flat beyond that; the ramp is at least 0.5 m long. With Width 3.6 and Edge
            /// 0.2, a point 1.5 m out rises 0.1.
            /// </summary>
            public float HeightAt(float distance)
            {
                return Middle.y + Edge * Mathf.Clamp01(distance / Mathf.Max(Width - 0.6f, 0.5f));
            }
        }

        /// <summary>
        /// One racer on the board; times are in seconds, and -1 means none.
        /// </summary>
        private sealed class Row
        {
            public int Lap;
            public bool Out;
            public string Id = string.Empty;
            public string Name = string.Empty;
            public float Done = -1f;
            public float Best = -1f;
            public float Current = -1f;
            public Color Colour = Color.white;
        }
    }
}
