/*
 * Sends a NavMeshAgent toward a target and carries it across drop-down off-mesh links by hand.
 * Start refreshes the destination once a second. When Update finds the agent on a link, it stops
 * the agent and walks it to the link start. It then moves the agent sideways and lets it fall to
 * the landing height, where the link is completed and the agent resumed. Other link types are
 * handed straight back to the agent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class NavAgentTest : MonoBehaviour {

	public Transform target;
	public float gravity = 9.81f;
	private NavMeshAgent navMeshAgent;
	private bool isOffMeshLinking;
	private float OffMeshStartTime;
	private Vector3 OffMeshLinkStartedPosition;
	private Vector3 OffMeshLinkEndPosition;
	private bool isReadyingOffMeshLink;

	public virtual IEnumerator Start () {
		navMeshAgent = ((NavMeshAgent)GetComponent(typeof(NavMeshAgent)));
		while(true){
			// Skips the request while a path is still being computed, so requests don't pile up.
			if(!navMeshAgent.pathPending)navMeshAgent.SetDestination(target.position);
			yield return new WaitForSeconds(1);
		}
	}
	
	public virtual void Update () {
		if (navMeshAgent.isOnOffMeshLink) {
			if (!isOffMeshLinking) {
				isOffMeshLinking = true;
				isReadyingOffMeshLink = true;
				navMeshAgent.Stop(true);
				OffMeshLinkStartedPosition = navMeshAgent.currentOffMeshLinkData.startPos + Vector3.up * navMeshAgent.height/2;
				OffMeshLinkEndPosition = navMeshAgent.currentOffMeshLinkData.endPos + Vector3.up * navMeshAgent.height/2;
			}
			if (navMeshAgent.currentOffMeshLinkData.linkType == OffMeshLinkType.LinkTypeDropDown) {
				if (isReadyingOffMeshLink) {
					transform.position = Vector3.MoveTowards(transform.position, OffMeshLinkStartedPosition, navMeshAgent.speed * Time.deltaTime);
					if (Vector3.Distance(transform.position, OffMeshLinkStartedPosition) < 0.1f) {
						isReadyingOffMeshLink = false;
						OffMeshStartTime = Time.time;
					}
				} else {
					// x and z reach the end after 1/speed seconds whatever the link length (speed
					// 3.5 gives about 0.29 s). y falls as gravity·t², clamped between start and
					// landing height, so a 2-unit drop with gravity 9.81 lands after about 0.45 s
					// and then passes the check below.
					float passedTime = Time.time-OffMeshStartTime;
					transform.position = new Vector3(OffMeshLinkStartedPosition.x + (OffMeshLinkEndPosition.x - OffMeshLinkStartedPosition.x) * Mathf.Clamp01(navMeshAgent.speed * passedTime), transform.position.y, transform.position.z);
					transform.position = new Vector3(transform.position.x, transform.position.y, OffMeshLinkStartedPosition.z + (OffMeshLinkEndPosition.z - OffMeshLinkStartedPosition.z) * Mathf.Clamp01(navMeshAgent.speed * passedTime));
					transform.position = new Vector3(transform.position.x, Mathf.Clamp(OffMeshLinkStartedPosition.y - gravity * passedTime* passedTime, navMeshAgent.currentOffMeshLinkData.endPos.y + navMeshAgent.height/2, OffMeshLinkStartedPosition.y), transform.position.z);
					if (transform.position.y - OffMeshLinkEndPosition.y < 0.01f) {
						navMeshAgent.CompleteOffMeshLink();
						navMeshAgent.Resume();
						isOffMeshLinking = false;
					}
				}
			} else navMeshAgent.Resume();
		} else {
			// Cleared whenever the agent is off a link, so the next link runs its setup again.
			isOffMeshLinking = false;
		}
	}

	public virtual void Main(){}
	
}
