// Stand-in for Unity's UI package (UnityEngine.UI): only the members that the scripts and the start use.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        int columns = 1;

        public int constraintCount
        {
            get => columns;
            set => columns = System.Math.Max(1, value);
        }

        /// <summary>Lays the children out each frame, row by row, in cells of 100 by 100.</summary>
        void Update()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localPosition = new Vector3(i % columns * 100, -(i / columns) * 100, 0);
            }
        }
    }
}
