using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GARRAREX;


namespace MovementSystem
{
    // For debug information only.
    public class MovementDebugText : MonoBehaviour
    {
        // Change this value to determine debug text position relative to player position.
        public Vector3 offset = new Vector3( 0.75f, 1f, 0.0f );

        // Do not change.
        public string debugText = "";

        private TextMeshPro m_textMesh;
        private GameObject m_textObj;


        /// <summary>
        /// The label is parented with worldPositionStays false, so offset is local to the player.
        /// offset is only read here, so changing it later does not move the label.
        /// </summary>
        private void Start()
        {
            // Setup debug text using TextMeshPro
            m_textObj = new GameObject( "MovementDebugText" );
            DebugAssert.IsNotNull( m_textObj, "m_textObj has not been created" );
            m_textObj.transform.SetParent( transform, false );
            m_textObj.transform.localPosition = offset;
            m_textMesh = m_textObj.AddComponent<TextMeshPro>();
            DebugAssert.IsNotNull( m_textMesh, "DebugText has not been created" );
            m_textMesh.fontSize = 0.75f;
            m_textMesh.alignment = TextAlignmentOptions.Center;
            m_textMesh.outlineColor = Color.black;
        }


        /// <summary>
        /// debugText is copied every frame, so callers only need to set the field.
        /// </summary>
        private void Update()
        {
            // Update debug text
            m_textMesh.text = debugText;

            // Camera.main can be null, for example before a camera is tagged. The copied camera
            // rotation keeps the label facing the view.
            if( Camera.main != null )
            {
                Quaternion rotation = Camera.main.transform.rotation;
                m_textMesh.transform.rotation = rotation;
            }
        }
    }
}
