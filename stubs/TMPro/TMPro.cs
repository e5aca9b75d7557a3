// Stand-in for TextMesh Pro: TMP_Text/TextMeshProUGUI as plain text holders (nothing is drawn; textInfo
// counts the characters left after rich-text tags), and FastAction.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
	public class TMP_TextInfo {
		public int characterCount;
	}

	public class TMP_Text : MaskableGraphic {
		static readonly Regex Tag = new Regex("<[^<>]*>");
		[SerializeField] string m_text = "";
		public int maxVisibleCharacters = 99999;
		public virtual string text { get => m_text; set => m_text = value ?? ""; }
		public void SetText(string sourceText) => text = sourceText;
		public void ForceMeshUpdate() { }
		/// <summary>Characters as laid out: tags removed, a sprite tag counts as one.</summary>
		public TMP_TextInfo textInfo => new TMP_TextInfo {
			characterCount = Tag.Replace(m_text, m => m.Value.StartsWith("<sprite", StringComparison.OrdinalIgnoreCase) ? "*" : "").Length
		};
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class FastAction {
		readonly List<Action> actions = new List<Action>();
		public void Add(Action rhs) => actions.Add(rhs);
		public void Call() { foreach (Action a in actions.ToArray()) a(); }
	}
}
