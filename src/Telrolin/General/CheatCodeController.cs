/*
 * Runs a UnityEvent once the text typed so far spells one of the configured codes. Start records
 * every prefix of every code in a dictionary with the value -1, and each full code with its index.
 * Update can then clear the buffer as soon as the buffer stops being a prefix. The buffer also
 * clears after maxKeystrokeInterval seconds with no input.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.General {

	public class CheatCodeController : MonoBehaviour {

		[Tooltip("List of the cheat codes")]
		[SerializeField]
		private CheatCode[] cheats;

		[Tooltip("Maximal interval between keystrokes of the cheat code")]
		[SerializeField]
		private float maxKeystrokeInterval = 1;

		[NonSerialized]
		private Dictionary<string, int> _cheats = new Dictionary<string, int>();

		[NonSerialized]
		private string _text = "";

		[NonSerialized]
		private float _lastKeystrokeTime;

		[Serializable]
		private struct CheatCode {

			[Tooltip("Code to invoke the action")]
			public string code;

			[Tooltip("Action to be invoked if the cheat code is entered")]
			public UnityEvent action;
		}

		private void Start () {

			for (int i = 0; i < cheats.Length; i++) {

				string cheatCode = "";
				for (int j = 0; j < cheats[i].code.Length; j++) {

					if (!_cheats.ContainsKey(cheatCode))
						_cheats.Add(cheatCode, -1);

					cheatCode += cheats[i].code[j];
				}

				// The indexer overwrites a -1 that a longer code left for this prefix. When two
				// codes are identical, the later index wins.
				_cheats[cheatCode] = i;
			}
		}

		private void Update () {

			string input = UnityEngine.Input.inputString;
			if(input.Length > 0) {

				_text += input;
				if(!_cheats.ContainsKey(_text)) _text = "";
				else {
					
					int index = _cheats[_text];
					if(index >= 0) {

						cheats[index].action.Invoke();
						_text = "";
					}
				}

				_lastKeystrokeTime = Time.time;

			} else {
				
				if(Time.time - _lastKeystrokeTime >= maxKeystrokeInterval)
					_text = "";
			}
		}

	}
}
