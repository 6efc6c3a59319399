// Stands in for the Unity engine (UnityEngine): coroutines and what they can wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it
    // waits for now. Advanced by the frame loop.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;

        internal void Stop() { done = true; stack.Clear(); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A scene load in progress (SceneManager.LoadSceneAsync); done once the frame loop has loaded it.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
