/*
 * A product record with sequential layout. ToString renders it as JSON nested under a "Product"
 * key, with Price as a number.
 */
using System;
using System.Runtime.InteropServices;

namespace FuseMisc
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Product
	{
		public string ProductId;

		public float Price;

		public string PriceLocale;

		public override string ToString()
		{
			JSONObject wrapper = new JSONObject(JSONObject.Type.OBJECT);
			JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
			obj.AddField("ProductId", this.ProductId);
			obj.AddField("Price", this.Price);
			obj.AddField("PriceLocale", this.PriceLocale);
			wrapper.AddField("Product", obj);
			return wrapper.ToString();
		}
	}
}
