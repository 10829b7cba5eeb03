using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace EvleNo;

/// <summary>
/// Applies the avatar sizes and speeds that the server sends in an account's auxiliary
/// data. It also scales our own avatar's movement speeds and stride multipliers by its
/// own factor.
/// </summary>
public static class SizeSpeed
{
    private const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static;
    private const System.Reflection.BindingFlags Instance = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
    private const System.Reflection.BindingFlags Fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;

    private const string Key = "avtune";

    private const float Walk = 1.6f;

    private const float Run = 4.0f;

    // Added when a scaled speed lands exactly on the walking or the running speed, so that
    // it is not taken for an unscaled one and scaled again on the next frame.
    private const float Nudge = 0.0001f;

    // The most a stride multiplier is stretched to.
    private const float LegsMost = 2.0f;

    // An avatar scaled below this is left alone.
    private const float Smallest = 0.01f;

    // Values closer than this on every axis count as the same.
    private const float Same = 0.0001f;

    private const int CheckFrames = 30;

    // Animator states in which the hips are lifted along with the size as well.
    private const int Sit = 1;

    private const int Laying = 5;

    private class Entry
    {
        public bool Gone;
        public Component Controller, Avatar;
        public Component Path, Anim;
        // The rig transform that is moved, and the hips it is measured from. The lift last
        // written is remembered so that it can be taken back out before the next one.
        public Transform Rig, Hip;
        public bool Lifted;
        public Vector3 Lift, Wrote;
        public float Size = 1, Speed = 1;
        public int Checked = -CheckFrames, Searched = -CheckFrames;
    }

    private static readonly string[] MoveNames = { "_moveSpeed", "_moveAccel", "_moveDecel", "_moveMaxSpeed", "_moveSprintSpeed", "_moveSprintMaxSpeed" };

    private static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

    private static float own = 1;

    private static float applied = 1;

    private static int frame = -1;

    // What the movement's own speeds were before this factor first touched them.
    private static readonly float[] moveBase = new float[MoveNames.Length];

    private static float walkBase = 1, runBase = 1;

    private static bool hooked;

    private static int logged;

    private static Component movement, walking, running;

    /// <summary>
    /// The size and speed an account holds, read from its auxiliary data. Semicolon
    /// separated: our own factor first, then one comma separated entry per avatar.
    /// </summary>
    public static void OnAuxData(object data)
    {
        try
        {
            if (!(data is IDictionary<string, object> directory)
                || !directory.TryGetValue(Key, out var tuning)) return;

            Take(tuning as string ?? "");
            Hook();
            if (logged++ < 5) Report("SizeSpeed: take " + entries.Count + " Own=" + Number(own));
        }
        catch (Exception error) { Debug.LogException(error); }
    }

    /// <summary>
    /// Marks every entry gone and our own factor back to 1, so that the next frames put
    /// the avatars back to their normal size.
    /// </summary>
    public static void OnLeaveScene()
    {
        try
        {
            foreach (var entry in entries.Values) entry.Gone = true;
            own = 1;
        }
        catch (Exception error) { Debug.LogException(error); }
    }

    /// <summary>
    /// The current factors and the state of every entry, in one line.
    /// </summary>
    public static string Describe()
    {
        var text = "Own=" + Number(own) + " Applied=" + Number(applied) + " ln(" + entries.Count + ")";
        foreach (var kv in entries)
            text += " (" + kv.Key + " x" + Number(kv.Value.Size) + " ~" + Number(kv.Value.Speed)
                + (kv.Value.Avatar != null ? ":avatar" : ":-") + ":s" + State(kv.Value)
                + (kv.Value.Lifted ? ":lifted" : "");
        return text;
    }

    private static void Take(string text)
    {
        var parts = text.Split(';');
        own = Parse(parts[0]);

        var seen = new HashSet<string>();
        for (var i = 1; i < parts.Length; i++)
        {
            var fields = parts[i].Split(',');
            if (fields.Length < 2 || fields[0].Length == 0) continue;

            if (!entries.TryGetValue(fields[0], out var entry)) entries[fields[0]] = entry = new Entry();
            entry.Size = Parse(fields[1]);
            entry.Speed = fields.Length > 2 ? Parse(fields[2]) : 1;
            entry.Gone = false;
            seen.Add(fields[0]);
        }

        foreach (var kv in entries)
            if (!seen.Contains(kv.Key)) kv.Value.Gone = true;
    }

    private static void Hook()
    {
        if (hooked) return;
        hooked = true;

        Application.onBeforeRender += Step;
    }

    private static void Step()
    {
        try
        {
            // Once per frame, however many cameras render it.
            if (frame == Time.frameCount) return;
            frame = Time.frameCount;

            if (entries.Count == 0 && own == applied) return;
            var client = Reference("main");
            if (client == null) return;
            Movement(client);

            // Through the client's own lookup of its avatars.
            var lookup = client.GetType().GetMethod("GetAvatar", new[] { typeof(string) });

            foreach (var kv in new List<KeyValuePair<string, Entry>>(entries))
            {
                var entry = kv.Value;
                if (Find(client, lookup, kv.Key, entry))
                {
                    var set = Resize(entry);
                    if (set > 0) Settle(entry, set);
                    Direct(entry);
                }
                if (entry.Gone) entries.Remove(kv.Key);
            }
        }
        catch (Exception error) { Debug.LogException(error); }
    }

    private static bool Find(object client, MethodInfo lookup, string souqa, Entry entry)
    {
        if (entry.Controller != null && entry.Avatar != null && frame - entry.Checked < CheckFrames) return true;

        entry.Checked = frame;
        if (!(lookup?.Invoke(client, new object[] { souqa }) is Component controller) || controller == null)
        {
            entry.Controller = entry.Avatar = entry.Path = null;
            entry.Anim = null;
            entry.Rig = null;
            entry.Hip = null;
            entry.Lifted = false;
            return false;
        }

        if (controller != entry.Controller || entry.Avatar == null)
        {
            entry.Anim = null;
            // A different avatar can share the transform an old one lifted.
            entry.Rig = null;
            entry.Hip = null;
            entry.Lifted = false;
            entry.Searched = -CheckFrames;
            entry.Controller = controller;
            entry.Avatar = controller.GetType().GetProperty("Avatar", Instance)?.GetValue(controller) as Component;
            entry.Path = controller.GetType().GetProperty("MoveSpeed", Instance)?.GetValue(controller) as Component;
        }
        return entry.Avatar != null;
    }

    // Sets the avatar's scale to the entry's size and returns that size, or 0 where the
    // avatar is left alone.
    private static float Resize(Entry entry)
    {
        // Invisible avatars are left as they are.
        if (entry.Avatar.GetType().GetProperty("IsInvisible", Instance)?.GetValue(entry.Avatar) is bool invisible && invisible)
            return 0;

        var transform = entry.Avatar.transform;
        var scale = transform.localScale;
        if (scale.x < Smallest) return 0;

        // Back to normal size once the entry is gone.
        var size = entry.Gone ? 1 : entry.Size;
        if (!Close(scale, new Vector3(size, size, size)))
            transform.localScale = new Vector3(size, size, size);
        return size;
    }

    private static bool Close(Vector3 left, Vector3 right)
        => Mathf.Abs(left.x - right.x) < Same && Mathf.Abs(left.y - right.y) < Same && Mathf.Abs(left.z - right.z) < Same;

    private static int State(Entry entry)
    {
        if (entry.Controller == null) return -1;
        if (entry.Anim == null) entry.Anim = entry.Controller.GetType().GetProperty("Animator", Instance)?.GetValue(entry.Controller) as Component;

        var value = entry.Anim == null ? null : entry.Anim.GetType().GetProperty("State", Instance)?.GetValue(entry.Anim);
        return value != null ? Convert.ToInt32(value) : -1;
    }

    // Moving by input, or sitting or laying.
    private static bool Moving(Entry entry)
    {
        if (entry.Controller.GetType().GetProperty("HasMovementInput", Instance)?.GetValue(entry.Controller) is bool input && input)
            return true;
        var state = State(entry);
        return state == Sit || state == Laying;
    }

    private static bool Pose(Entry entry)
    {
        if (entry.Rig != null && entry.Hip != null) return true;

        entry.Lifted = false;
        if (frame - entry.Searched < CheckFrames) return false;
        entry.Searched = frame;

        entry.Rig = Child(entry.Avatar.transform, "avtr_base");
        entry.Hip = entry.Rig == null ? null : Child(entry.Rig, "avtr_Hip");
        return entry.Hip != null;
    }

    private static Transform Child(Transform parent, string name)
    {
        var found = parent.Find(name);
        for (var i = 0; found == null && i < parent.childCount; i++) found = Child(parent.GetChild(i), name);
        return found;
    }

    // Moves the rig, in its parent's space, by the hips' offset from the avatar's root
    // times the inverse of the size, while the avatar moves, sits or lays at a size other
    // than 1. The lift written last is taken back out before it is measured again, and
    // taken off altogether once it is no longer needed.
    private static void Settle(Entry entry, float size)
    {
        var moving = Mathf.Abs(size - 1) >= Same && Moving(entry);
        if (!moving && !entry.Lifted) return;
        if (!Pose(entry)) return;

        var position = entry.Rig.localPosition;
        var held = entry.Lifted && Close(position, entry.Wrote);
        var rest = held ? position - entry.Lift : position;

        if (!moving)
        {
            if (held) entry.Rig.localPosition = rest;
            entry.Lifted = false;
            return;
        }

        var parent = entry.Rig.parent;
        if (parent == null) return;

        // Back out before measuring, so that remeasuring the same amount does not
        // compound it.
        var hip = entry.Hip.position;
        if (held) hip -= parent.TransformVector(entry.Lift);

        entry.Lift = parent.InverseTransformVector((hip - entry.Avatar.transform.position) * (1 / size - 1));
        entry.Wrote = rest + entry.Lift;
        entry.Rig.localPosition = entry.Wrote;
        entry.Lifted = true;
    }

    // Scales the movement's speed by the entry's factor, but only where it is still the
    // walking or the running speed.
    private static void Direct(Entry entry)
    {
        if (entry.Path == null || entry.Gone || entry.Speed == 1) return;

        var field = entry.Path.GetType().GetField("_biped0dSpeed", Fields);
        if (field == null || !(field.GetValue(entry.Path) is float speed) || (speed != Walk && speed != Run)) return;

        var value = speed * entry.Speed;
        if (value == Walk || value == Run) value += Nudge;

        field.SetValue(entry.Path, value);
    }

    /// <summary>
    /// Scales our own avatar's movement speeds and the walking and running stride
    /// multipliers by our own factor. The factor is taken off the values found when the
    /// movement was first seen rather than compounded.
    /// </summary>
    private static void Movement(object client)
    {
        if (own == applied && (own == 1 || movement != null)) return;

        var avatar = client.GetType().GetField("Own", Instance)?.GetValue(client) as Component;
        if (avatar == null) return;
        var found = avatar.GetType().GetMethod("GetMovement", Type.EmptyTypes)?.Invoke(avatar, null) as Component;
        if (found == null) return;

        if (found != movement)
        {
            movement = found;
            for (var i = 0; i < MoveNames.Length; i++)
                moveBase[i] = movement.GetType().GetField(MoveNames[i], Fields)?.GetValue(movement) is float found2 ? found2 : 0;

            // By type name, looked up in the movement's own assembly.
            walking = State(movement, "Biped0BaseWalking");
            running = State(movement, "Biped0BaseRunning");
            walkBase = Legs(walking, "_strideMultiplier");
            runBase = Legs(running, "_sprintStrideMultiplier");
        }

        for (var i = 0; i < MoveNames.Length; i++)
            movement.GetType().GetField(MoveNames[i], Fields)?.SetValue(movement, moveBase[i] * own);

        Stretch(walking, "_strideMultiplier", walkBase * own);
        Stretch(running, "_sprintStrideMultiplier", runBase * own);
        applied = own;
    }

    private static Component State(Component owner, string name)
    {
        var type = owner.GetType().Assembly.GetType(name);
        return type == null ? null : owner.GetComponentInChildren(type, true);
    }

    private static float Legs(Component state, string name, float fallback = 1)
        => state != null && state.GetType().GetField(name, Fields)?.GetValue(state) is float found ? found : fallback;

    // Never above LegsMost.
    private static void Stretch(Component state, string name, float value)
    {
        if (state != null) state.GetType().GetField(name, Fields)?.SetValue(state, Math.Min(LegsMost, value));
    }

    private static object Reference(string name)
    {
        var type = Type.GetType("App, Assembly-CSharp");
        var scope = type?.GetNestedType("Data", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

        var data = scope?.GetField(name, Static)?.GetValue(null);
        if (data != null && data.GetType().GetProperty("IsAlive", Instance)?.GetValue(data) is bool alive && !alive)
            return null;

        return type?.GetProperty(name, Static)?.GetValue(null);
    }

    private static float Parse(string text)
        => float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value) && value >= 0.1f && value <= 10 ? value : 1;

    private static string Number(float value) => value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);

    private static void Report(string text) => Debug.Log(text);
}
