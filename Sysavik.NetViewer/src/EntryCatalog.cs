/*
 * Lists the Window, Keys and Tags filters ahead of the base entries, and yields records for
 * indexed slots. EnumerateRecords queries the slot keys over the Window time range, keeps the
 * records that pass Keys and Tags, and pairs each one with values from its slot.
 */
using System;
using System.Collections.Generic;

internal sealed partial class EntryCatalog
{
	public override IEnumerable<CatalogEntry> EnumerateEntries()
	{
		yield return Window;
		yield return Keys;
		yield return Tags;
		foreach (CatalogEntry current in base.EnumerateEntries())
		{
			yield return current;
		}
	}

	protected override IEnumerator<CatalogRecord> EnumerateRecords()
	{
		Dictionary<int, CacheSlot> dictionary = EntryIndex.cia(this);
		// An empty index yields nothing and skips the query entirely.
		if (dictionary.Count == 0)
		{
			yield break;
		}
		DateTime fromValueTime = Window.zgr(pgr.sgj.jzk);
		DateTime toValueTime = Window.zgs(pgr.sgj.jzk);
		IEnumerator<RecordDetails> enumerator = pgr.sgi.mxt.abaz.epe(dictionary.Keys, fromValueTime, toValueTime).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				RecordDetails current = enumerator.Current;
				if (Keys.xtw(current.IsEnabled) && Tags.quz(current.Source))
				{
					// The indexer throws KeyNotFoundException if a record's Count is not a key in
					// the dictionary.
					CacheSlot hardwareDevice = dictionary[current.Count];
					yield return new ResolvedRecord(pgr.sgi, current, hardwareDevice.nxk, hardwareDevice.nxl);
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
		yield break;
	}
}
