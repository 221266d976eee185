using UnityEngine;
using Assets.CommonB;

namespace Assets.Boat.Scripts.Localization
{
	[ExecuteInEditMode]
	public class LocalizationDemo : LocalizationBase<TextAsset>
	{
		public TextMeshSet toCatalog;
		public TextMeshSet toMarket;
		public bool isFree;

		public override void Execute(TextAsset unit)
		{
			// Returns only when both targets are missing; a single one is set on its own.
			if (!toCatalog && !toMarket)
			{
				return;
			}
			var reader = new KeyValueReader();
			reader.Parse(unit.text);
			if (toCatalog) toCatalog.text = reader["catalog"];
			// Shows the "download" text when isFree is set and the "buy" text otherwise.
			if (toMarket) toMarket.text = reader[isFree ? "download" : "buy"];
		}
	}
}
