/*
 * Names the four scenes: preload, main menu, big spin and gameplay.
 */
using UnityEngine;

namespace QuadeRex
{
    public enum GameScenes
    {
        Preload,
        MainMenu,
        BigSpin,
        Gameplay
    }
}
