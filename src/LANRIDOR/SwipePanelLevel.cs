/*
 * Slides a UI panel sideways to follow the pointer while swiping is on. It eases toward the
 * dragged position and keeps it between leftBorderX and half the screen width.
 * SetActiveSwipe(true) records the pointer and panel positions that each later frame measures
 * from.
 */
using UnityEngine;

namespace LANRIDOR
{
    public class SwipePanelLevel : MonoBehaviour
    {

        Transform tr;
        RectTransform rtr;
        public bool isOn;
        public float leftBorderX;
        // Use this for initialization
        void Awake()
        {
            tr = this.GetComponent<Transform>();
            rtr = this.GetComponent<RectTransform>();
        }
        public void SetActiveSwipe(bool b)
        {
            isOn = b;
            if (isOn)
            {
                targetStart = Input.mousePosition;
                posStart = tr.position;
                px = tr.position.x;
            }
        }
        Vector3 target;
        Vector3 targetStart;
        Vector3 posStart;
        Vector3 posDelta;
        public float speed = 1;
        float px;
        // Update is called once per frame
        void Update()
        {
            if (isOn)
            {
                target = posStart + new Vector3((Input.mousePosition - targetStart).x, 0, 0);
                // Closes a share of the remaining gap each frame; with speed 1 and 0.02 s per
                // frame, the panel moves 2% of the way.
                px = Mathf.Lerp(px, target.x, Time.deltaTime * speed);
                tr.position = new Vector3(px, tr.position.y, tr.position.z);
                // px is reset along with the clamp, so easing picks up again from the border.
                if (leftBorderX > tr.position.x)
                {
                    tr.position = new Vector3(leftBorderX, tr.position.y, tr.position.z);
                    px = leftBorderX;
                }
                else if (tr.position.x > Screen.width / 2)
                {
                    tr.position = new Vector3(Screen.width / 2, tr.position.y, tr.position.z);
                    px = Screen.width / 2;
                }
            }
        }
    }
}
