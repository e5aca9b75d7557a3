/*
 * Keeps inspector references to a GameStateManager, a panel, and rank and suit dropdowns, but its
 * Awake destroys its own GameObject, so the object is removed as soon as it wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MimeBex
{
    public class TestCombo : MonoBehaviour
    {
        [SerializeField]
        private GameStateManager gsm;
        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private List<Dropdown> RankDropdowns = new List<Dropdown>();
        [SerializeField]
        private List<Dropdown> SuitDropdowns = new List<Dropdown>();

        private void Awake()
        {
            Destroy(gameObject);
        }
    }
}
