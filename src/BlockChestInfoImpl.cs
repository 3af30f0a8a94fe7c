/*
 * Builds block chest state from a JSON dictionary. Convert reads the chest id, arena, remaining
 * reset time, block counts and opened flag, then the constructor looks up rewards for the Block
 * type in that arena. The remaining time is turned into an absolute local time at parse time, and
 * timeToReset asks the ServerClock for the span to it on every read.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class BlockChestInfoImpl : BlockChestInfo {
	public BlockChestInfoImpl(
	    string id, int arena, DateTime resetAt,
	    int blocks, int reqBlocks, bool isOpened
	) {
		this.id = id;
		this.arena = arena;

		this.resetAt = resetAt;
		this.blocks = blocks;
		this.reqBlocks = reqBlocks;
		this.isOpened = isOpened;

		// type always returns Block, so the reward lookup varies only by arena.
		rewards = StaticData.ChestRewardDataArchive.Find(type, arena);
	}

	public string id { get; private set; }
	public int arena { get; private set; }

	public int blocks { get; private set; }
	public int reqBlocks { get; private set; }
	public DateTime resetAt { get; private set; }

	public ChestRewardData rewards { get; private set; }

	public ChestType type {
		get { return ChestType.Block; }
	}
	
	public TimeSpan timeToReset {
		get { return SingletonWithoutMono<ServerClock>.Instance.TimeTo(resetAt, false); }
	}
	public int costToOpen {
		get { return 0; }
	}

    public bool isOpened { get; set; }

	public static BlockChestInfoImpl Convert(object jsonNode) {
		return Convert(jsonNode as Dictionary<string, object>);
	}

	public static BlockChestInfoImpl Convert(Dictionary<string, object> rawInfo) {
		if (rawInfo == null)
			return null;

		var id = JsonUtil.GetStringValue(rawInfo, "chest_id");
		// A missing or empty chest_id yields null instead of a chest.
		if (string.IsNullOrEmpty(id))
			return null;

		// NOTE 현재 클라이언트가 돌고 있는 아레나.
		var arena = JsonUtil.GetIntValue(rawInfo, "arena");

		// NOTE 남은 시간.
        DateTime resetAt;
        // reset_time is a remaining span anchored to the local clock when parsed; a 2-hour span
        // read at 10:00 gives resetAt 12:00.
        resetAt = DateTime.Now.Add(JsonUtil.GetTimeSpanValue(rawInfo, "reset_time"));
        
		var blocks = JsonUtil.GetIntValue(rawInfo, "blocks", 0);
		var reqBlocks = JsonUtil.GetIntValue(rawInfo, "req_block", 0);
		// is_opened arrives as a number, and any nonzero value counts as opened.
		var isOpened = JsonUtil.GetIntValue(rawInfo, "is_opened", 0) != 0;

		return new BlockChestInfoImpl(id, arena, resetAt, blocks, reqBlocks, isOpened);
	}

	public override string ToString() {
		// Doubled braces print literal braces, and a chest that is not opened shows five spaces so
		// that lines stay aligned.
		return string.Format ("{{ {0}, {1}, {2}, {3}, ({4}/{5}), {6} }}", id, arena, type, resetAt, blocks, reqBlocks, (!isOpened) ? "     " : "Opened");
	}
}
