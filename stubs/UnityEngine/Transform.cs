// Stand-in for Unity's Transform and RectTransform: hierarchy, local/world position, rotation, scale, anchors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentField; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 world = position; Vector3 euler = eulerAngles;
			if (parentField != null) parentField.children.Remove(this);
			else if (p != null) gameObject.sceneField = default;
			parentField = p;
			if (p != null) { p.children.Add(this); if (gameObject.isAsset) gameObject.isAsset = false; }
			else gameObject.sceneField = Engine.CurrentScene;
			if (worldPositionStays) { position = world; eulerAngles = euler; }
			Engine.RefreshActive(gameObject);
		}

		public Vector3 position {
			get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
			set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
		}
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(p, lossyScale);
		public Vector3 InverseTransformPoint(Vector3 w) {
			Vector3 d = Quaternion.Euler(-rotation.euler) * (w - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0, s.z != 0 ? d.z / s.z : 0);
		}
		public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
		public Quaternion rotation {
			get => parentField == null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField == null ? value : Quaternion.Euler(value.euler - parentField.rotation.euler);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public void Rotate(Vector3 euler) => localRotation = Quaternion.Euler(localRotation.euler + euler);
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = Quaternion.Euler(rotation.euler + q.euler);
		}

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
		public void SetSiblingIndex(int index) {
			// A root object keeps its place in this stub, unlike Unity, where it is reordered
			// among the scene's roots.
			if (parentField == null) return;
			parentField.children.Remove(this);
			parentField.children.Insert(Math.Max(0, Math.Min(index, parentField.children.Count)), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
	}

	public sealed class RectTransform : Transform {
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// In this stub anchoredPosition is just localPosition's x and y, ignoring anchors and
		/// pivot, unlike Unity, which measures it from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		/// <summary>
		/// The rect comes from pivot and sizeDelta only, so anchors that stretch with the parent do
		/// not change it, unlike Unity.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}

}
