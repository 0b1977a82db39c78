/*
 * Enumerations for account kinds, error results, gender and purchase outcomes; the first member of
 * each (NONE, UNKNOWN, PURCHASED) has the default value zero.
 */
using UnityEngine;

namespace FuseMisc {
	public enum AccountType {
		NONE,
		GAMECENTER,
		FACEBOOK,
		TWITTER,
		OPENFEINT,
		USER,
		EMAIL,
		DEVICE_ID,
		GOOGLE_PLAY
	}
	
	public enum FuseError {
		NONE,
		NOT_CONNECTED,
		REQUEST_FAILED,
		SERVER_ERROR,
		BAD_DATA,
		SESSION_FAILURE,
		INVALID_REQUEST,
		UNDEFINED
	}
	
	public enum Gender {
		UNKNOWN,
		MALE,
		FEMALE,
		UNDECIDED,
		WITHHELD
	}
	
	public enum IAPState {
		PURCHASED,
		CANCELED,
		REFUNDED
	}
	
}
