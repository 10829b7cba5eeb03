/*
 * Attaches a component to a GameObject that records the item's category, the object itself, an
 * audio flag and a finalised flag. The static factories add the component and then call Construct,
 * because AddComponent cannot pass constructor arguments. The finalised factory also calls
 * Finalise(false), so the item counts as finished and has no audio. Otherwise Finalise is called
 * later to set the audio flag and mark the item built. GetIsBuilt and GetIsFinalised read the same
 * flag.
 */
using UnityEngine;


namespace Temp
{
    public class ItemInformation : MonoBehaviour
    {
        public enum Type
        {
            None = 0,
            WallHanging,
            Wall,
            Floor,
            Petkin,
            Area,
            Furniture,
            Golem
        }

        private Type m_type;
        private GameObject m_object;
        private bool m_hasAudio;
        private bool m_finalised;

        public static ItemInformation AddItemInformationComponent(ItemInformation.Type itemType, GameObject obj)
        {
            // A GameObject's gameObject property returns the object itself, so the component is
            // added to obj and Construct then records obj.
            var info = obj.gameObject.AddComponent<ItemInformation>();
            info.Construct(itemType, obj);

            return info;
        }

        public static ItemInformation AddItemInformationComponentFinalised(ItemInformation.Type itemType, GameObject obj)
        {
            var info = obj.gameObject.AddComponent<ItemInformation>();
            info.Construct(itemType, obj);
            info.Finalise(false);

            return info;
        }

        private void Construct(Type type, GameObject obj)
        {
            m_type = type;
            m_object = obj;
            m_hasAudio = false;
            m_finalised = false;
        }

        public GameObject GetGameObject()
        {
            return m_object;
        }

        public bool GetHasAudio()
        {
            return m_hasAudio;
        }

        public bool GetIsBuilt()
        {
            return m_finalised;
        }

        public ItemInformation.Type GetItemType()
        {
            return m_type;
        }

        /// <summary>
        /// This can run more than once; each call overwrites the audio flag, and the item stays
        /// finalised.
        /// </summary>
        public void Finalise(bool hasAudio)
        {
            m_hasAudio = hasAudio;
            m_finalised = true;
        }

        public bool GetIsFinalised()
        {
            return m_finalised;
        }
    }
}
