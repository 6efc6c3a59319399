// Stand-in for the Unity engine (UnityEngine): filled in by the engine stand-in issue.
namespace UnityEngine { }
