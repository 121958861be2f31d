using UnityEngine;

public class Bullet : MonoBehaviour {
	protected int damage;

	void Start () {
		if (Config.GetInstance().isTrainingMission) {
			damage = Config.GetInstance().GetTrainingMissionBulletDamage();
		}
		else {
			damage = Config.GetInstance().GetCurrentBulletDamage();
		}
	}//end of Start function

	/// <summary>
	/// Bullets are destroyed only on hitting an Enemy; other collisions leave them alive and
	/// moving.
	/// </summary>
	protected virtual void OnCollisionEnter( Collision collision ) {
		if (enabled == false)
			return;

		Enemy enemy = collision.collider.GetComponent<Enemy>();
		if (enemy != null) {
			enemy.hp -= damage;
			Destroy(gameObject);
		}
	}//end of OnCollisionEnter
}//end of class Bullet
