/*
 * Animates one pooled item pickup in battle and hands the item on when it is collected. Drop
 * tweens it out from a start point with a randomly chosen bounce animation and only enables
 * tapping once the tween ends. A tap, or the battle entering Victory or Escape, runs CollectItem
 * at most once. Consumables marked useOnPickUp spawn and play their effect, unless the battle is
 * over, and pool the drop at once. Other items go into the active inventory and fly to the leader,
 * who queues them before the drop is pooled. A Loss only disables tapping.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LootDrop : MonoBehaviour {
	public Animator animator;
	public tk2dSprite sprite;
	public tk2dUIItem uiItem;
	public Sortable sortable;
	public AudioClip pickUpSound;
	
	private Item _item;
	
	private bool _isCollected;
	
	void Awake() {
		if (sprite == null) {
			sprite = GetComponent<tk2dSprite>();
		}
		if (uiItem == null) {
			uiItem = GetComponent<tk2dUIItem>();
		}
	}
	
	void OnEnable() {
		// Each subscription is paired with an unsubscription in OnDisable, so an inactive pooled
		// drop stops receiving taps and state changes.
		uiItem.OnDown += HandleOnDown;
		if (BattleController.instance != null) {
			BattleController.instance.EnterState += HandleEnterState;
		}
	}
	void OnDisable() {
		uiItem.OnDown -= HandleOnDown;
		sprite.transform.localScale = Vector3.one;
		if (BattleController.instance != null) {
			BattleController.instance.EnterState -= HandleEnterState;
		}
	}
	
	public void Drop(Vector3 startPosition, float angle, float distance) {
		
		_isCollected = false;
		uiItem.enabled = false;
		
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		
		transform.position = startPosition;
		
		Vector3 endPoint = startPosition;
		endPoint.x += Mathf.Cos(angle)*distance;
		// The vertical offset is halved and subtracted, which flattens the scatter. With distance
		// 10, angle 0 moves the drop 10 right and none down, while angle π/2 (radians) moves it
		// about 5 down.
		endPoint.y -= Mathf.Sin(angle)*distance*0.5f;
		
		float time;
		if (Random.value < 0.5f) {
			animator.Play("Bounce1");
			time = 1;
		} else {
			animator.Play("Bounce2");
			time = 1.1666666f;
		}
		
		HOTween.To(transform, time, new TweenParms().Prop("position", endPoint).Ease(EaseType.EaseOutSine).OnComplete(OnTweenComplete));
		
	}
	
	// EVENT HANDLERS ///////////////////////////////////////////////////////////////
	void HandleOnDown() {
		GFAudioManager.instance.PlayClip(pickUpSound);
		animator.Play("Hit");
		CollectItem();
	}
	
	private void CollectItem() {
		// Both a tap and a Victory or Escape state can reach this method, so the flag keeps the
		// item from being granted twice.
		if (_isCollected) {
			return;
		}
		_isCollected = true;
		uiItem.enabled = false;
		
		if (_item is Consumable && (_item as Consumable).useOnPickUp) {
			if (!BattleController.instance.battleFinished) {
				ActionEffect effect = ObjectPool.instance.GetObjectForType( 
					(_item as Consumable).effect.name, false, 
					sprite.transform.position, true).GetComponent<ActionEffect>();
				effect.Init(null, null, BattleController.instance, (_item as Consumable));
				// The coroutine is started on the BattleController, so it does not depend on this
				// object staying active once it is pooled below.
				BattleController.instance.StartCoroutine(WaitForEffect(effect));
			}
			ObjectPool.PoolObject2(gameObject);
			
		} else {
			PlayerGameState.instance.activeInventory.AddItem(_item);
			BattleController.instance.StartCoroutine(SendToSteven());
		}
	}
	
	private void HandleEnterState(BattleState state) {
		if (state == BattleState.Victory || state == BattleState.Escape) {
			CollectItem();
		} else if (state == BattleState.Loss) {
			uiItem.enabled = false;
		}
	}
	
	private void OnTweenComplete() {
		// Once the battle has finished, tapping stays off and the current state decides the
		// outcome instead; for example, Victory collects the item.
		if (BattleController.instance.battleFinished) {
			HandleEnterState(BattleController.instance.stateType);
		} else {
			uiItem.enabled = true;
		}
	}
	
	private IEnumerator WaitForEffect(ActionEffect effect) {
		yield return BattleController.instance.StartCoroutine(effect.Play());
		
		effect.Done();
		ObjectPool.PoolObject2(effect.gameObject);
	}
	
	private IEnumerator SendToSteven() {
		// The cast expects the leader's battle character to be a StevenBC. The drop then flies to
		// its centre x at its transform's height.
		StevenBC steven = GameController.instance.leader.battleChar as StevenBC;
		
		Tweener tween = HOTween.To(transform, 0.5f, new TweenParms()
			.Prop("position", new Vector3(steven.center.x, steven.transform.position.y, 0))
			.Ease(EaseType.EaseInSine)
			);
		yield return BattleController.instance.StartCoroutine(tween.WaitForCompletion());
		
		steven.QueueItemDrop(_item);
		
		ObjectPool.PoolObject2(gameObject);
	}
	
	private void Refresh() {
		sprite.SetSprite(_item.spriteName);
	}
	
	public Item item {
		set {
			// Refresh runs only on a real change, so assigning the same item again leaves the
			// sprite alone.
			if (value == _item) {
				return;
			}
			_item = value;
			
			Refresh();
		}
		get {
			return _item;
		}
	}
}
