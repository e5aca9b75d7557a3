/*
 * Copies the sprite and color of one template object onto this object's Image, choosing the
 * template by the current game type's integer value. Each enable starts a coroutine that polls
 * every frame until a GameTypeManager is found, then applies the choice once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MimeBex
{
    [RequireComponent(typeof(Image))]
    public class ImageChangeByVariant : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the game type cast to int; each entry needs an Image component.
        /// </summary>
        [SerializeField]
        private GameObject[] variantSprites;
        private int _variant;
        private GameTypeManager m_gameTypeManager;
        private Image _image;
        protected Image image
        {
            get
            {
                if(_image == null)
                {
                    _image = GetComponent<Image>();
                }

                return _image;
            }
        }

        private void OnEnable()
        {
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            while(m_gameTypeManager == null)
            {
                m_gameTypeManager = GameObject.FindObjectOfType<GameTypeManager>();
                yield return null;
            }
            UpdateImage((int)m_gameTypeManager.CurrentGameType);
        }

        private void UpdateImage(int index)
        {
            _variant = index;

            // An out-of-range index leaves the image unchanged. For example, game type 2 with two
            // templates changes nothing.
            if (_variant >= 0 && variantSprites != null && _variant < variantSprites.Length)
            {
                image.sprite = variantSprites[_variant].GetComponent<Image>().sprite;
                image.color = variantSprites[_variant].GetComponent<Image>().color;
            }
        }
    }
}
