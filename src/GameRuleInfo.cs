/*
 * Maps each TYPE_GAME_MODE to its GameRuleItemInfo through a lookup table that is built lazily
 * from the serialized rules list. The indexer builds the table on demand and returns null for a
 * mode that has no rule.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public sealed class GameRuleInfo {
	[SerializeField]
	private List<GameRuleItemInfo> rules;

	private Dictionary<TYPE_GAME_MODE, GameRuleItemInfo> cache = new Dictionary<TYPE_GAME_MODE, GameRuleItemInfo>();

	private void PrepareTable() {
		cache = new Dictionary<TYPE_GAME_MODE, GameRuleItemInfo>();
		foreach (GameRuleItemInfo info in rules) {
			// Add rejects a repeated key, so two rules with the same mode make the build throw
			// ArgumentException.
			cache.Add(info.mode, info);
		}
	}

	public GameRuleItemInfo this[TYPE_GAME_MODE mode] {
		get {
			// The cache starts empty, so the first lookup builds the table; if rules holds no
			// items the cache stays empty and is rebuilt on every lookup.
			if(cache.IsNullOrEmpty()) PrepareTable();
			return cache.ContainsKey(mode) ? cache[mode] : null;
		}
	}
}

[System.Serializable]
public sealed class GameRuleItemInfo {
	[Disable]
	public TYPE_GAME_MODE mode;

	[Space(10f)]
	public bool hasActor;

	public bool useGhostRecorder;

	[Space(10f)]
	public bool usePet;

	[Space(10f)]
	public bool canRevive;

	public bool useTutorialPanelOnAwake;

	public bool useTutorialSign;

	public bool useIntroAnimOnFirstStage;

	[Space(10f)]
	public bool trackGreatSign;

	public bool activeTutorialSign;

	[Space(10f)]
	public bool passCoinItem;

	public bool passScoreItem;

	public bool passHeartItem;

	public bool passActionItem;

	[Space(10f)]
	public bool passTutorialSignOnCleared;

	[Space(10f)]
	public int coinPoolSize;

	public int bigCoinPoolSize;

	public int itemShadowPoolSize;

	public int itemShadow1PoolSize;
}
