/*
 * Holds one consent record and derives its version from the uuid.
 */
using System;
using System.Collections.Generic;

public class Consent
{
	/// <summary>
	/// Returns the number after the first dot, so "terms.3" gives 3. A null uuid, no dot, or a
	/// non-number gives -1.
	/// </summary>
	public int Version
	{
		get
		{
			if (this.uuid == null)
			{
				return -1;
			}
			string[] array = this.uuid.Split('.', StringSplitOptions.None);
			if (array.Length < 2)
			{
				return -1;
			}
			int result;
			if (!int.TryParse(array[1], out result))
			{
				return -1;
			}
			return result;
		}
	}
	public string uuid;

	public bool required;

	public Dictionary<string, object> data;

	public bool agreed;

	public int date_last_updated_int;

	public bool essential;
}
