/*
 * Runs match-3 commands in order through one static instance. Each tick, Process counts down the
 * waits of applied commands and holds back at any LockAll command that is still waiting or cannot
 * unlock yet. It then walks the queue, calling CanPop on each command and Apply on those that are
 * ready, and records the wait each Apply returns. PushParent and PopParent keep a stack of
 * parents, and each pushed command takes the innermost one. A child is applied only after its
 * parent has left the queue and the parent's wait has run out.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the time left before an applied command counts as done, and the command that followed it
/// in the queue when it was applied.
/// </summary>
class M3CmdCompleteDelay
{
    public float Delay;
    public M3Cmd Stopper;

    public M3CmdCompleteDelay(float val, M3Cmd stopper)
    {
        Delay = val;
        Stopper = stopper;
    }
}

class M3CmdQueue
{
    private readonly LinkedList<M3Cmd> _queue = new LinkedList<M3Cmd>();
    private readonly LinkedList<M3Cmd> _parents = new LinkedList<M3Cmd>();
    private readonly Dictionary<M3Cmd, M3CmdCompleteDelay> _delays = new Dictionary<M3Cmd, M3CmdCompleteDelay>();
    private static readonly M3CmdQueue Instance = new M3CmdQueue();

    public static void Clear()
    {
        Instance._queue.Clear();
        Instance._parents.Clear();
        Instance._delays.Clear();
        M3Cmd.ClearLockUids();
        M3Cmd.ClearLockCells();
    }

    public static T Push<T>(T cmd) where T: M3Cmd
    {
        Instance._queue.AddLast(cmd);
        cmd.Parent = Instance._parents.First != null ? Instance._parents.First.Value : null;

        return cmd;
    }

    public static T Push<T>() where T : M3Cmd, new()
    {
        return Push(new T());
    }

    public static void Process(M3FieldView field, M3PlaceView[] places, float dt)
    {
        // An empty queue resets uid locks, waits and parents.
        if (Instance._queue.Count == 0)
        {
            M3Cmd.ClearLockUids();
            Instance._delays.Clear();
            Instance._parents.Clear();
            return;
        }

        foreach (var cmd in Instance._delays)
        {
            cmd.Value.Delay -= dt;
        }

        M3Cmd stopper = null;
        var blocked = false;
        // A blocking command makes the command queued after it the stopper. If there is no such
        // command, stopper stays null and nothing runs this tick.
        foreach (var cmd in Instance._delays)
        {
            if (cmd.Key.LockAll)
            {
               if (cmd.Value.Delay > 0f)
               {
                   blocked = true;
                   stopper = cmd.Value.Stopper;
                   break;
               }
               
               // Once its wait is over, a LockAll command is released only when CanUnlock agrees,
               // e.g. a chain move whose chips have all arrived.
               if (cmd.Key.CanUnlock(field, places))
               {
                   cmd.Key.LockAll = false;
               }
               else
               {
                   blocked = true;
                   stopper = cmd.Value.Stopper;
                   break;
               }
            }
        }

        var popedCmd = 0;
        // Path locks are rebuilt each tick by the CanPop calls below.
        M3Cmd.UnlockPath();
        var node = Instance._queue.First;
        while (node != null && !(blocked && stopper == null) && node.Value != stopper)
        {
            var next = node.Next;
            if (node.Value.CanPop(field, places))
            {
                // popedCmd counts every command visited, so only the first two commands in the
                // queue can be applied in a tick, though later ones still run CanPop.
                if (!Instance.NeedWaitParent(node.Value) && popedCmd < 2)
                {
                    // A LockAll command is applied only when it is the first command visited.
                    if (node.Value.LockAll && popedCmd != 0) break;

                    var delay = node.Value.Apply(field, places);
                    // Waits of 0.001 or less are not tracked, so those commands count as done at
                    // once.
                    if (delay > 0.001f) Instance._delays.Add(node.Value, new M3CmdCompleteDelay(delay, next?.Value));
                    Instance._queue.Remove(node);
                }  
            }
            popedCmd++;
            // After any LockAll command, applied or not, the walk stops and nothing behind it runs
            // this tick.
            if (node.Value.LockAll) break; //stop as sequence
            node = next;
        }
    }

    /// <summary>
    /// A parent still in the queue, or applied with wait left, holds back its children; a parent
    /// with no tracked wait does not.
    /// </summary>
    private bool NeedWaitParent(M3Cmd cmd)
    {
        if (cmd.Parent == null) return false;
        if (_queue.Contains(cmd.Parent)) return true;
        if (!_delays.ContainsKey(cmd.Parent)) return false;
        return _delays[cmd.Parent].Delay > 0f;
    }

    public static bool IsEmpty { get { return Instance._queue.Count == 0; } }

    /// <summary>
    /// This needs a non-empty queue.
    /// </summary>
    public static M3Cmd LastCmd { get { return Instance._queue.Last.Value; } }

    public static void PushParent(M3Cmd parent)
    {
        // The newest parent goes first, so Push uses the most recent one.
        Instance._parents.AddFirst(parent);
    }

    public static void PopParent()
    {
        Instance._parents.RemoveFirst();
    }
}
