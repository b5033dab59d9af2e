/*
 * While the Game scene loads additively, downloads a promo image and shows it full-screen in place
 * of the game's canvases. Offline, it skips the download, makes Game the active scene and unloads
 * the CrossPromotion scene; if the download fails, EnableSceneGame restores the game the same way
 * and shows the banner. On success the game's canvases stay disabled and the image becomes
 * tappable through hitArea.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

namespace UI
{
    public class CrossPromotion : MonoBehaviour
    {
        /// <summary>
        /// Base address; the coroutine appends the image file name to it.
        /// </summary>
        public string url = "https://promo.example/cross-promotion/MR1";

        public Image background;

        public Image hitArea;

        private bool m_isLoadDone = false;

        private IEnumerator Start()
        {
            m_isLoadDone = false;

            // Both images ignore raycasts and the background stays black until an image arrives,
            // so nothing is tappable while loading.
            hitArea.raycastTarget = false;
            background.raycastTarget = false;

            background.color = Color.black;

            var operation = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // With no network the download is skipped, and the start page is allowed to show
                // its banner.
                StartPage.enableStartPageBaner = true;

                while (!operation.isDone)
                {
                    yield return null;
                }

                var scene = SceneManager.GetSceneByName("Game");
                SceneManager.SetActiveScene(scene);

                scene = SceneManager.GetSceneByName("CrossPromotion");
                if (scene.isLoaded){
                    SceneManager.UnloadSceneAsync("CrossPromotion");
                }

                yield break;
            }

            using (WWW www = new WWW(url+"/Image.jpg"))
            {
                www.threadPriority = ThreadPriority.High;

                // Waits for both the download and the scene load; m_isLoadDone hides the game
                // canvases only once, as soon as the scene finishes, so the game UI never appears
                // over the loading promo.
                while (!www.isDone || !operation.isDone)
                {
                    if (operation.isDone && !m_isLoadDone)
                    {
                        m_isLoadDone = true;
                        DisableSceneGame();
                    }
                    yield return null;
                }

                // Covers a scene load that finished before the loop body could see it; repeating
                // the call only deactivates the same canvases again.
                DisableSceneGame();

                if (!string.IsNullOrEmpty(www.error))
                {
                    EnableSceneGame();
                    yield break;
                }


                Texture2D texture = www.texture;
                // The sprite spans the whole downloaded texture with a centered pivot.
                background.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }

            // White drops the black tint so the image shows as downloaded, and only now does
            // hitArea accept taps.
            background.color = Color.white;
            hitArea.raycastTarget = true;
        }



        public static void DisableSceneGame()
        {
            var scene = SceneManager.GetSceneByName("Game");
            // Only root objects carrying a Canvas are hidden; other Game objects keep running
            // behind the promo.
            GameObject[] root = scene.GetRootGameObjects();
            foreach (GameObject item in root)
            {
                if (item.GetComponent<Canvas>() != null)
                {
                    item.SetActive(false);
                }
            }

            // Making Game the active scene puts newly created objects into it rather than into the
            // promo scene.
            SceneManager.SetActiveScene(scene);
        }

        public static void EnableSceneGame()
        {
            AdsController.ShowBanner();
            StartPage.enableStartPageBaner = true;

            var scene = SceneManager.GetSceneByName("Game");
            GameObject[] root = scene.GetRootGameObjects();
            foreach (GameObject item in root)
            {
                // Reactivates every root object, not only the canvases DisableSceneGame turned
                // off.
                item.SetActive(true);
            }


            scene = SceneManager.GetSceneByName("CrossPromotion");
            if (scene.isLoaded)
            {
                SceneManager.UnloadSceneAsync("CrossPromotion");
            }
        }
    }
}
