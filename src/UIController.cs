/*
 * Runs the end-of-round panels. Awake caches the WonGame and OutOfLifes children so that Start and
 * later calls can reach them. ShowWonGame copies the coin text into the win panel and plays a
 * sound. PlayAgain either shows the out-of-lives panel with a countdown or loads a scene from the
 * range in Init.GT_COINS.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{

    GameObject wonPanel;
    GameObject outOfLifesPanel;

    protected void Awake()
    {
        wonPanel = transform.FindChild("WonGame").gameObject;
        outOfLifesPanel = transform.FindChild("OutOfLifes").gameObject;
    }

    // Use this for initialization
    protected void Start()
    {
        wonPanel.SetActive(false);
        outOfLifesPanel.SetActive(false);
        transform.FindChild("Lifes").GetComponent<UINumber>().Number = GameConfig.Instance.lifes;
    }

    public void ShowWonGame()
    {
        wonPanel.SetActive(true);
        transform.FindChild("WonGame/Coins").GetComponent<UnityEngine.UI.Text>().text = transform.FindChild("Coins").GetComponent<UnityEngine.UI.Text>().text;

        GameObject.Find("Main Camera/SoundSystem").GetComponent<SoundSystem>().PlaySound("won_game");
    }

    public void PlayAgain()
    {
        if (GameConfig.Instance.lifes == 0)
        {
            wonPanel.SetActive(false);
            outOfLifesPanel.SetActive(true);
            transform.FindChild("OutOfLifes/Time").GetComponent<UITimer>().SetTime(GameConfig.Instance.timeToNextLife);
        }
        else
        {
            if (GameConfig.Instance.scenaryNumber == 0)
            {
                //NÚMERO ALEATORIO
                Application.LoadLevel(Random.Range(Init.GT_COINS[0], Init.GT_COINS[1] + 1));
            }
            else
            {
                // Scenary numbers count from 1, so scenaryNumber 1 loads GT_COINS[0] and
                // scenaryNumber 3 loads GT_COINS[0] + 2.
                Application.LoadLevel(Init.GT_COINS[0] + GameConfig.Instance.scenaryNumber - 1);
            }
        }
    }

    public void ExitGame()
    {
        AndroidInterface.Instance.CloseGame();
    }
}
