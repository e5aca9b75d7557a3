using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MimeBex
{
    [RequireComponent(typeof(Image))]
    public class ImageChangeByVariant : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] variantSprites;
        private int _variant;
        private GameTypeManager m_gameTypeManager;
        private Image _sprite;
        protected Image sprite
        {
            get
            {
                if(_sprite == null)
                {
                    _sprite = GetComponent<Image>();
                }

                return _sprite;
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

            if (_variant >= 0 && variantSprites != null && _variant < variantSprites.Length)
            {
                sprite.sprite = variantSprites[_variant].GetComponent<Image>().sprite;
                sprite.color = variantSprites[_variant].GetComponent<Image>().color;
            }
        }
    }
}
