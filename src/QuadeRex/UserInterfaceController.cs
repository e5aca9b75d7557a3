/*
 * Persistent singleton that builds the shared UI at startup. In Awake it instantiates each
 * assigned prefab as its own child, in a fixed order from HUD to profile, and gives each copy the
 * prefab's name. Unassigned slots are skipped. Because the object survives scene loads, the UI
 * instances it creates persist with it.
 */
using UnityEngine;

namespace QuadeRex
{
    public class UserInterfaceController : GenericSingleton<UserInterfaceController>
    {
        [SerializeField] private GameObject HUDRef;
        [SerializeField] private GameObject VeilManagerRef;
        [SerializeField] private GameObject HowToPlayUIRef;
        [SerializeField] private GameObject SettingsUIRef;
        [SerializeField] private GameObject MoreGamesUIRef;
        [SerializeField] private GameObject WelcomeUIRef;
        [SerializeField] private GameObject ConfirmUIRef;
        [SerializeField] private GameObject SocialLoginUIRef;
        [SerializeField] private GameObject ProfileUIRef;

        Transform myTransform;

        public override void Awake()
        {
            // Runs the base singleton setup before anything is marked persistent or instantiated.
            base.Awake();
            // Children follow their parent across scene loads, so every UI instance created below
            // stays alive as well.
            DontDestroyOnLoad(this);
            myTransform = transform;

            // Unity's implicit bool conversion treats an unassigned or destroyed reference as
            // false, so empty slots are skipped.
            if (HUDRef)
            {
                // false for worldPositionStays keeps the prefab's local layout under this
                // transform. Renaming drops Unity's "(Clone)" suffix. Each copy is added as the
                // last child, so later slots follow earlier ones in sibling order.
                Instantiate(HUDRef, myTransform, false).name = HUDRef.name;
            }

            if (VeilManagerRef)
            {
                Instantiate(VeilManagerRef, myTransform, false).name = VeilManagerRef.name;
            }

            if (HowToPlayUIRef)
            {
                Instantiate(HowToPlayUIRef, myTransform, false).name = HowToPlayUIRef.name;
            }

            if (SettingsUIRef)
            {
                Instantiate(SettingsUIRef, myTransform, false).name = SettingsUIRef.name;
            }

            if (MoreGamesUIRef)
            {
                Instantiate(MoreGamesUIRef, myTransform, false).name = MoreGamesUIRef.name;
            }

            if (WelcomeUIRef)
            {
                Instantiate(WelcomeUIRef, myTransform, false).name = WelcomeUIRef.name;
            }

            if (ConfirmUIRef)
            {
                Instantiate(ConfirmUIRef, myTransform, false).name = ConfirmUIRef.name;
            }

            if (SocialLoginUIRef)
            {
                Instantiate(SocialLoginUIRef, myTransform, false).name = SocialLoginUIRef.name;
            }

            if (ProfileUIRef)
            {
                Instantiate(ProfileUIRef, myTransform, false).name = ProfileUIRef.name;
            }
        }
    }
}
