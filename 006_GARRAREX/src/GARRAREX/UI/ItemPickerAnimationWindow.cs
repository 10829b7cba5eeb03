/*
 * A window of ShopAnimSpinner buttons for choosing an animation, with one button marked as
 * current. Static builders turn a shop item's animation set, a furniture item's interaction data
 * or a sequence player's sequences into AnimationData lists. SetAnimationData binds such a list to
 * the spinners, together with the Avakin or furniture Animation component stored earlier by the
 * Set*Animation methods. A press moves the current marker and passes the entry's index to the
 * supplied action.
 */
using System;
using System.Collections.Generic;
using Brivator;
using UnityEngine;

namespace GARRAREX.UI
{
    public class ItemPickerAnimationWindow : MonoBehaviour
    {
        /// <summary>
        /// index is the entry's position in its source list before any sorting, so the play action
        /// receives the original index even after GenerateAnimationSetData reorders the list.
        /// </summary>
        public struct AnimationData
        {
            public int index;
            public string path;
            public string icon;
        }
        
        [SerializeField]
        private List<ShopAnimSpinner> m_AnimSpinners = null;

        private Animation AvakinAnimation { get; set; }
        private Animation FurnitureAnimation { get; set; }

        private ShopAnimSpinner Current { get; set; }

        private Action<int> OnPlayAnimation = null;

        private List<AnimationData> ButtonData { get; set; }

        public void SetAvakinAnimation( EditableAvakin editableAvakin )
        {
            AvakinAnimation = editableAvakin.Controller.GetComponent<Animation>();
        }
        
        public void SetFurnitureAnimation( GameObject furniture )
        {
            FurnitureAnimation = furniture == null ? null : furniture.GetComponent<Animation>();
        }

        /// <summary>
        /// Call SetAvakinAnimation or SetFurnitureAnimation first, since the chosen Animation is
        /// read here. Spinners past the data count are hidden and data past the spinner count is
        /// dropped. isEquipped is true when that Animation component is missing. The first spinner
        /// becomes current, so at least one spinner must exist.
        /// </summary>
        public void SetAnimationData( List<AnimationData> data, Action<int> performAction, bool isFurniture = false )
        {
            ButtonData = data;
            OnPlayAnimation = performAction;

            for (var i = 0; i < m_AnimSpinners.Count; i++)
            {
                if (i < ButtonData.Count)
                {
                    bool isEquipped = isFurniture ? FurnitureAnimation == null : AvakinAnimation == null;
                    m_AnimSpinners[i].Initialise(i, ButtonData[i].path, isFurniture ? FurnitureAnimation : AvakinAnimation, ButtonData[i].icon, isEquipped);
                    m_AnimSpinners[i].gameObject.SetActive(true);
                    m_AnimSpinners[i].OnPressed = OnButtonPressed;
                }
                else
                {
                    m_AnimSpinners[i].gameObject.SetActive(false);
                }
            }

            if (Current != null)
            {
                Current.SetActive(false);
            }

            Current = m_AnimSpinners[0];

            Current.SetActive(true);
            
            gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Each icon path is built from the behaviour name that AnimationBundle derives from the
        /// bundle name, and the list is then ordered by SortAnimSets.
        /// </summary>
        public static List<AnimationData> GenerateAnimationSetData(ShopItem item)
        {
            var list = new List<AnimationData>(item.AnimationParams.AnimationItems.Count);
            
            for (int i = 0; i < item.AnimationParams.AnimationItems.Count; i++)
            {
                list.Add( new AnimationData()
                {
                    index = i,
                    path = item.AnimationParams.AnimationItems[i].BundleName,
                    icon = $"local://Shop/animation_{AnimationBundle.GetBehaviourFromName(item.AnimationParams.AnimationItems[i].BundleName)}",
                } );
            }

            list.Sort(SortAnimSets);

            return list;
        }

        /// <summary>
        /// A null item yields a null list instead of an empty one.
        /// </summary>
        public static List<AnimationData> GenerateFurnitureData(AnimatedItemData itemData)
        {
            if (itemData == null)
                return null;
            
            var list = new List<AnimationData>(itemData.InteractionData.Count);

            for (int i = 0; i < itemData.InteractionData.Count; i++)
            {
                list.Add(new AnimationData()
                {
                    index = i,
                    path = itemData.InteractionData[i].AvatarAnim,
                    icon = string.Empty,
                });
            }

            return list;
        }
        
        /// <summary>
        /// Sequences have no bundle paths, so paths are labels such as "Sequence_0" and
        /// "Sequence_1".
        /// </summary>
        public static List<AnimationData> GenerateGolemData( NetActorSequencePlayer sequencePlayer )
        {
            var list = new List<AnimationData>(sequencePlayer.SequenceInfos.Count);

            for (int i = 0; i < sequencePlayer.SequenceInfos.Count; i++)
            {
                list.Add(new AnimationData()
                {
                    index = i,
                    path = $"Sequence_{i}",
                    icon = string.Empty,
                });
            }
            
            return list;
        }

        /// <summary>
        /// Ranking used by SortAnimSets: a path's rank is the position of the first of these
        /// substrings it contains.
        /// </summary>
        private static readonly List<string> AnimSetOrders = new List<string>()
        {
            "idle_",
            "walk_",
            "run_",
            "sit_",
            "laying_"
        };
        
        /// <summary>
        /// For example, "walk_a" ranks 1 and "sit_b" ranks 3, so walk sorts first. A path matching
        /// none ranks -1 and sorts before all matched ones. The loop stops once both ranks are
        /// known. List.Sort is unstable, so paths of equal rank may change order.
        /// </summary>
        private static int SortAnimSets(AnimationData x, AnimationData y)
        {
            int xOrder = -1;
            int yOrder = -1;

            for (int i = 0; i < AnimSetOrders.Count; i++)
            {
                if (xOrder == -1 && x.path.Contains(AnimSetOrders[i]))
                    xOrder = i;
                if (yOrder == -1 && y.path.Contains(AnimSetOrders[i]))
                    yOrder = i;

                if (xOrder != -1 && yOrder != -1)
                    break;
            }

            return xOrder.CompareTo(yOrder);
        }

        /// <summary>
        /// i is the spinner's position, which equals its position in ButtonData because
        /// SetAnimationData bound them one to one.
        /// </summary>
        public void OnButtonPressed(int i)
        {
            Current.SetActive(false);
            Current = m_AnimSpinners[i];
            Current.SetActive(true);

            OnPlayAnimation?.Invoke(ButtonData[i].index);
        }
    }
}
