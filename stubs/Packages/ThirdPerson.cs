// Stand-in for the third-person character package (UnityStandardAssets.Characters.ThirdPerson): the AI
// control that keeps a NavMeshAgent heading for a target, and the character component it drives
// (here the agent itself moves the object, so the character holds nothing).
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class AICharacterControl : MonoBehaviour
    {
        public Transform target;
        NavMeshAgent agent;

        /// <summary>Each frame the object's agent is sent to where the target is now.</summary>
        void Update()
        {
            if (!target)
                return;
            if (!agent)
                agent = GetComponent<NavMeshAgent>();
            if (agent)
                agent.SetDestination(target.position);
        }

        public void SetTarget(Transform target)
        {
            this.target = target;
        }
    }

    public class ThirdPersonCharacter : MonoBehaviour
    {
    }
}
