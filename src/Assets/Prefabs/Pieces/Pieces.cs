using System.Collections.Generic;
using UnityEngine;

public class Pieces : MonoBehaviour {

	public PieceFlyOffType flyOffType;
	public Vector3 explosionCenter;

	public GameObject[] trails;

	public GameObject[] phasePieces;
	public PhaseExplosionInfo[] phaseInfo;

	/// <summary>
	/// Index of the next phase to fire. Update stops once this reaches phaseInfo.Length.
	/// </summary>
	int curPhase;
	/// <summary>
	/// Phases take consecutive piece ranges, so counts 3 then 2 give pieces 0–2, then 3–4.
	/// </summary>
	int curPhaseStartPiece;
	bool phaseExplosionStarted;
	/// <summary>
	/// This stays zero until the first phase fires, so that phase fires at once.
	/// </summary>
	float lastPhaseTime;

	public float explodeForce = 8000.0f;
	public float explodeTorqueForce = 30000.0f;
	public float planeWeight = 20.0f;

	Vector3 currentSpeed;
	List<GameObject> sons=new List<GameObject>();

	void Awake(){
		foreach (GameObject trail in this.trails) {
			trail.active = false;
		}

		// The plane's weight is split evenly, so 20 over 4 children gives 5 each. Pieces with a
		// "trail" child are then set to 20.
		float pieceMass = this.planeWeight / this.transform.childCount;
		
		for (int i=0; i<this.transform.childCount; i++) {
			this.sons.Add (this.transform.GetChild (i).gameObject);
			this.transform.GetChild (i).gameObject.SetActive (false);
			this.transform.GetChild (i).gameObject.AddComponent<Rigidbody>();
			this.transform.GetChild (i).gameObject.layer = LayerMask.NameToLayer("Enemy");

			sons[i].GetComponent<Rigidbody>().mass = pieceMass;
			if(sons[i].transform.Find("trail"))
				sons[i].GetComponent<Rigidbody>().mass = 20;
		}

	}

	/// <summary>
	/// Call this before Start. Start gives every piece 80% of this speed.
	/// </summary>
	public void SetStartSpeed(Vector3 speed){
		this.currentSpeed = speed;
	}

	void Start(){
		foreach (GameObject trail in this.trails) {
			trail.active = true;
		}

		for (int i=0; i<this.sons.Count; i++){
			this.sons[i].active=true;
			this.sons[i].GetComponent<Rigidbody>().velocity=this.currentSpeed*0.8f;

			// With more than one phase, the pushes wait for Update. With zero or one phase, each
			// piece is pushed here. With no children, phased mode never starts.
			if (this.phaseInfo.Length > 1) {
				this.curPhaseStartPiece = 0;
				this.phaseExplosionStarted = true;
			}
			else {
				Vector3 explosionVector;
				
				if(this.flyOffType==PieceFlyOffType.AwayFromCenter){
					explosionVector=(this.sons[i].transform.position-this.explosionCenter).normalized*Random.Range(0.3f,1.0f);
				}else{
					explosionVector=Random.insideUnitSphere;
				}
				
				this.sons[i].GetComponent<Rigidbody>().AddForce(explosionVector*this.explodeForce);
				this.sons[i].GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere*explodeTorqueForce, ForceMode.Impulse);
			}				
		}
	}

	void Update() {
		if (this.phaseExplosionStarted) {
			if (this.curPhase < this.phaseInfo.Length) {
				// Phases fire at least half a second apart.
				if (this.lastPhaseTime <= 0.0f || Time.time - this.lastPhaseTime > 0.5f) {
					for (int i = this.curPhaseStartPiece; i < this.curPhaseStartPiece + this.phaseInfo[this.curPhase].piecesCount; i++) {
						Vector3 explosionVector;
						
						// The direction comes from sons[i] and the force goes to phasePieces[i].
						// Both arrays must hold at least the summed piece counts.
						if (this.flyOffType == PieceFlyOffType.AwayFromCenter) {
							explosionVector = (this.sons[i].transform.position - this.explosionCenter).normalized * Random.Range(0.3f, 1.0f);
						}
						else {
							explosionVector = Random.insideUnitSphere;
						}
						
						this.phasePieces[i].GetComponent<Rigidbody>().AddForce(explosionVector * this.explodeForce);
						this.phasePieces[i].GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * explodeTorqueForce, ForceMode.Impulse);
					}

					this.phaseInfo[this.curPhase].explosion.Emit(1);
					this.phaseInfo[this.curPhase].explosionSound.Play();
					
					this.curPhaseStartPiece += this.phaseInfo[this.curPhase].piecesCount;
					this.curPhase++;

					this.lastPhaseTime = Time.time;
				}
			}
		}
	}
}
