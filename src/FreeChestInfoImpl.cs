/*
 * Parses a free chest node into an id, an arena and an absolute earn time, and looks up rewards
 * for the Wood type in that arena. timeToEarn asks the ServerClock for the remaining span on every
 * read.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class FreeChestInfoImpl: FreeChestInfo {
	public FreeChestInfoImpl(string id, int arena, DateTime earnAt) {
		this.id = id;
		this.arena = arena;
        this.earnAt = earnAt;

		rewards = StaticData.ChestRewardDataArchive.Find(type, arena);
	}

	public string id { get; private set; }
	public int arena { get; private set; }

	public ChestRewardData rewards { get; private set; }

	public ChestType type {
		get { return ChestType.Wood; }
	}
		
	public TimeSpan timeToEarn {
		get { return SingletonWithoutMono<ServerClock>.Instance.TimeTo(earnAt, false); }
	}
	public int costToOpen {
		get { return 0; }
	}

    public DateTime earnAt { get; private set; }

	public static FreeChestInfoImpl Convert(object jsonNode) {
		return Convert(jsonNode as Dictionary<string, object>);
	}
	
	public static FreeChestInfoImpl Convert(Dictionary<string, object> rawInfo) {
		if (rawInfo == null)
			return null;
		
		var id = JsonUtil.GetStringValue(rawInfo, "chest_id");
		// A missing or empty chest_id yields null.
		if (string.IsNullOrEmpty(id))
			return null;

		// NOTE 현재 클라이언트가 돌고 있는 아레나.
		var arena = JsonUtil.GetIntValue(rawInfo, "arena");

		// NOTE 남은 시간.
		var earnTime = JsonUtil.GetTimeSpanValue(rawInfo, "earn_time");
		// earn_time is a remaining span anchored to the local clock at parse time; 30 minutes read
		// at 9:00 gives earnAt 9:30.
		var earnAt = DateTime.Now.Add(earnTime);

		return new FreeChestInfoImpl(id, arena, earnAt);
	}

	public override string ToString() {
		return string.Format ("{{ {0}, {1}, {2} }}", id, arena, earnAt);
	}
}
