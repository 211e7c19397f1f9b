/*
 * Three user kinds, with FETCHING first and so the zero default value.
 */
using UnityEngine;
using FacebookUtils;
using Utils;
using Prime31;

namespace FacebookUtils
{
	public enum USER_TYPE {
		FETCHING, NEW_USER, EXISTING_USER
	}
}
