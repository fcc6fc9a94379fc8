// Stand-in for the Unity engine (placeholder while being written).
namespace UnityEngine { }
