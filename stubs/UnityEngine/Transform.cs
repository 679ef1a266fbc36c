// Stand-in for the Unity engine: the Transform hierarchy, its local and world poses.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        // The hierarchy is not copied field by field when an object is instantiated.
        [System.NonSerialized]
        internal readonly List<Transform> children = new List<Transform>();
        [System.NonSerialized]
        Transform parentValue;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set
            {
                var position = this.position;
                var rotation = this.rotation;
                var scale = lossyScale;
                SetParentKeepLocal(value);
                this.position = position;
                this.rotation = rotation;
                var parentScale = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
        }

        internal void SetParentKeepLocal(Transform value)
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = value;
            if (value != null)
            {
                value.children.Add(this);
            }
        }

        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = (parentValue == null ? point : parentValue.InverseTransformPoint(point)) - localPosition;
            local = Quaternion.Inverse(localRotation) * local;
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// Here anchoredPosition is just the x and y of localPosition. In Unity it is the pivot's
        /// offset from the anchors' reference point, so it matches localPosition only for some
        /// anchor and pivot setups.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
