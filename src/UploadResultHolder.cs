/*
 * Holds one UploadValuesCompletedEventArgs from System.Net in a field.
 */
using UnityEngine;

internal class UploadResultHolder
	{
		internal System.Net.UploadValuesCompletedEventArgs UploadResult;
	}
