/*
 * Loads mole weight rows from a JSON array, keyed by index. RandomColorType draws a colour type at
 * random for a level; each row's chance is its weight divided by the total weight of that level's
 * rows.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Phonics
{
	public sealed class mole_weight_table_data : TableDataBase
	{
		public int index;
		public string name;
		public int level;
		public int mole_color_type;
		public int weight;
	}

	public sealed class mole_weight_table : TableBase
	{
		public Dictionary<int, mole_weight_table_data> Data { get { return _data; } }
		private Dictionary<int, mole_weight_table_data> _data = new Dictionary<int, mole_weight_table_data>();

		public override bool Load( string data )
		{
			// Clearing first makes a reload replace the old rows; an index repeated within the
			// JSON makes Dictionary.Add throw.
			Unload();
			List<mole_weight_table_data> table = JsonConvert.DeserializeObject<List<mole_weight_table_data>>(data);
			if (table == null)  return false;

			foreach (mole_weight_table_data tableData in table)
			{
				_data.Add( tableData.index, tableData );
			}

			return true;
		}
		
		public override void Unload()
		{
			_data.Clear();
		}

		public mole_weight_table_data Find(int index)
		{
			mole_weight_table_data data;
			if (_data.TryGetValue(index, out data) == false)
			{
				return null;
			}
			return data;
		}

		// 색상 뽑기
		public int RandomColorType(int level)
		{
			int sum = 0;
			foreach (var kv in _data)
			{
				if (kv.Value.level == level)
				{
					sum = sum + kv.Value.weight;
				}
			}

			// A level with no rows, or whose weights add up to zero or less, yields 0.
			if (sum <= 0)
			{
				return 0;
			}

			// The int overload of Range excludes sum. With weights 2 and 2, rand 0 or 1 picks the
			// first row and 2 or 3 picks the second, in dictionary order.
			int rand = UnityEngine.Random.Range(0, sum);
			sum = 0;
			foreach (var kv in _data)
			{
				if (kv.Value.level == level)
				{
					sum = sum + kv.Value.weight;
					if (rand < sum)
					{
						return kv.Value.mole_color_type;
					}
				}
			}

			return 0;
		}
	}
}
