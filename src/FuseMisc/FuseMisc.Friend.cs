/*
 * A friend record with sequential layout. ToString renders it as JSON nested under a "Friend" key.
 */
using System;
using System.Runtime.InteropServices;

namespace FuseMisc
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Friend
	{
		public string FuseId;

		public string AccountId;

		public string Alias;

		public bool Pending;

		public override string ToString()
		{
			// The output has the form {"Friend":{"FuseId":…,"AccountId":…,"Alias":…,"Pending":…}}.
			JSONObject wrapper = new JSONObject(JSONObject.Type.OBJECT);
			JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
			obj.AddField("FuseId", this.FuseId);
			obj.AddField("AccountId", this.AccountId);
			obj.AddField("Alias", this.Alias);
			obj.AddField("Pending", this.Pending);
			wrapper.AddField("Friend", obj);
			return wrapper.ToString();
		}
	}
}
