/*
 * Switches the NavMeshAgent's obstacle avoidance off while any counted trigger overlaps this one,
 * and restores low-quality avoidance once the count falls to zero or below.
 */
using UnityEngine;
using UnityEngine.AI;
using NaughtyAttributes;

public class CharacterAutoObstacleAvoidance : MonoBehaviour
{
    [SerializeField, Required] NavMeshAgent NavMeshAgent;
    [SerializeField, Required] CapsuleCollider Collider;
    [ShowNonSerializedField] int _nearCustomers;

    void OnTriggerEnter(Collider other)
    {
        // A collider is counted only when its grandparent transform differs from this object's
        // grandparent.
        if (other.gameObject.transform.parent.parent!=transform.parent.parent)
            _nearCustomers++;

        if(_nearCustomers>0)
            NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
    }


    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.transform.parent.parent!=transform.parent.parent)
            _nearCustomers--;

        if(_nearCustomers<=0)
            NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
    }
}
