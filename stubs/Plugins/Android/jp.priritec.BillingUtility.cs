// Stand-in of the maker's Java billing plug-in jp.priritec.BillingUtility; it answers unpaid.
// Nothing is ever bought (purchase and restore end as failed); the point balance is kept for real in a
// small file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace jp.priritec
{
	public class BillingUtility
	{
		const string POINT_FILE = "billingPoint.txt";

		/// <summary>Items a test has marked bought; the stand-in itself never adds one.</summary>
		static readonly HashSet<string> bought = new HashSet<string>();

		int maxPoint = int.MaxValue;
		int failedCode;
		int retCoin;

		static string PointPath { get { return Path.Combine(Application.persistentDataPath, POINT_FILE); } }

		/// <summary>For tests only: makes IsBougthItem answer true for <paramref name="itemId"/>.</summary>
		public static void TestMarkBought(string itemId)
		{
			bought.Add(itemId);
		}

		/// <summary>The point cap and the result codes that GetRetCoin reports for success and failure.</summary>
		public void create(int maxPoint, int successCode, int failedCode)
		{
			this.maxPoint = maxPoint;
			this.failedCode = failedCode;
		}

		public bool IsBougthItem(string itemId)
		{
			return bought.Contains(itemId);
		}

		public void BillingRequest(string[] itemIds)
		{
			Engine.Print("billing: purchase of " + string.Join(",", itemIds) + " failed (nothing is sold here)");
			retCoin = failedCode;
		}

		public void RestoreRequest()
		{
			Engine.Print("billing: restore failed (nothing was bought)");
			retCoin = failedCode;
		}

		public void SetRetCoin(int value)
		{
			retCoin = value;
		}

		public int GetRetCoin()
		{
			return retCoin;
		}

		/// <summary>The purchase's id; empty, as nothing was bought.</summary>
		public static string GetGPlayUUID()
		{
			return string.Empty;
		}

		public void setPoint(int value)
		{
			SavePoint(value);
		}

		public void addPoint(int value)
		{
			SavePoint(getPoint() + value);
		}

		public void usePoint(int value)
		{
			SavePoint(getPoint() - value);
		}

		public int getPoint()
		{
			if (!File.Exists(PointPath)) return 0;
			return int.Parse(File.ReadAllText(PointPath).Trim(), CultureInfo.InvariantCulture);
		}

		void SavePoint(int value)
		{
			value = value < 0 ? 0 : value > maxPoint ? maxPoint : value;
			File.WriteAllText(PointPath, value.ToString(CultureInfo.InvariantCulture));
		}
	}
}
