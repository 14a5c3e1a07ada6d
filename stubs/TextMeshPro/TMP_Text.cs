// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI: a UI Graphic that keeps its text; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
