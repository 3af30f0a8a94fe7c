using System.Collections.Generic;
using System.Globalization;
using MiniJSON;

/// <summary>
/// Writes a move into the JSON sent to the server and saved in replays, and reads it back: the
/// item id under "used_item_id" ("0" for a plain move) and the positions in order under
/// "block_move" as a list of {"x","y"}. Anything else a command needs comes from the item the
/// reader finds by that id.
/// </summary>
public static class UserInputsSerializer
{
	/// <summary>
	/// Null when the object holds no move, as in a reply that says to wait.
	/// </summary>
	public static UserInputs FromJsonObject(Dictionary<string, object> json)
	{
		if (json == null)
		{
			return null;
		}

		object rawId;
		object rawMove;
		bool hasId = json.TryGetValue(JsonConstants.USED_ITEM_ID, out rawId);
		bool hasMove = json.TryGetValue(JsonConstants.MOVE, out rawMove);
		if (!hasId && !hasMove)
		{
			return null;
		}

		var inputs = new ParsedInputs();
		inputs.itemId = (rawId == null) ? null : System.Convert.ToString(rawId, CultureInfo.InvariantCulture);

		// A server may hand the move back as the JSON text it stored.
		if (rawMove is string)
		{
			rawMove = Json.Deserialize((string)rawMove);
		}
		var moves = rawMove as List<object>;
		if (moves != null)
		{
			foreach (object move in moves)
			{
				inputs.positions.Add(BoardCoordinate.FromJsonObject(move));
			}
		}
		return inputs;
	}

	/// <summary>
	/// Null inputs add nothing.
	/// </summary>
	public static void AddToJsonObject(UserInputs inputs, Dictionary<string, object> json)
	{
		if (inputs == null)
		{
			return;
		}

		var moves = new List<object>();
		foreach (BoardCoordinate position in inputs.coords)
		{
			moves.Add(position.ToJsonObject());
		}

		json[JsonConstants.USED_ITEM_ID] = inputs.itemId;
		json[JsonConstants.MOVE] = moves;
	}

	public static Dictionary<string, object> ToJsonObject(UserInputs inputs)
	{
		var json = new Dictionary<string, object>();
		AddToJsonObject(inputs, json);
		return json;
	}

	private class ParsedInputs : UserInputs
	{
		public readonly List<BoardCoordinate> positions = new List<BoardCoordinate>();

		public string itemId { get; set; }

		public IEnumerable<BoardCoordinate> coords
		{
			get { return positions; }
		}
	}
}
