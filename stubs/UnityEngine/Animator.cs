// Stand-in for UnityEngine's Animator (animates nothing).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }
    }
}
