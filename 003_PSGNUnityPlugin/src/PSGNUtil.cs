/*
 * Converts a dictionary of arbitrary values into a JSON object string by first turning each value
 * into its ToString text, then serializing with MiniJSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using MiniJSON;

namespace PSGNUnityPlugin {

	public class PSGNUtil {
		public static string CreateValuesString(IDictionary<string, object> valuesDict) {
			
			IDictionary<string, string> buff = PrepareValues (valuesDict);
			
			return Json.Serialize (buff);
		}

		private static IDictionary<string, string> PrepareValues(IDictionary<string, object> valuesDict) {
			IDictionary<string, string> buff = new Dictionary<string, string> (valuesDict.Count);
			foreach (string key in valuesDict.Keys) {
				// Every value becomes a string, so an int 5 is written as "5" in the JSON rather
				// than as a number.
				buff[key] = valuesDict[key].ToString();
			}			
			return buff;
		}

	}

}
