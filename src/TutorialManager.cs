/*
 * Runs a ten-step tutorial whose current step is TutorialProgress. Game scripts call one public
 * method per action, and each method does nothing unless its step is the current one. When a step
 * completes, the method moves the counter on, opens the next panel and pauses time with timeScale
 * 0. Steps 0, 1, 3 and 6 count repeated calls in Progress up to ProgressReq; steps 2, 4, 5, 7 and
 * 8 finish on a single call; FinitaLaTutorialla closes step 9 and clears the Tutorial flags on GM
 * and ACM. Update rebuilds both instruction texts when Progress or the step changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

    public int TutorialProgress;
    public GameObject[] GUI_panels_tutorials;
    AllCellsManager ACM;
    GameManager GM;

    public Text txt;

    public Text TutorialTextInPauseMenu;

    public int Progress;
	public GameObject TutInfoPanel;
    /// <summary>
    /// Progress only counts up from 0 here and never reaches -10, so setting ProgressOld to -10
    /// makes the next Update rebuild the text.
    /// </summary>
    int ProgressOld =-10;
    public int ProgressReq = 150;

    // Use this for initialization
    void Start () {
        ACM = GetComponent<AllCellsManager>();
        GM = GetComponent<GameManager>();

        // Values 0 to 9 mean the tutorial is still running, so the panel for the current step
        // opens with time paused; 10 or more means it is finished. GUI_panels_tutorials needs ten
        // entries.
        if (TutorialProgress < 10)
        {
            ACM.Tutorial = true;
            GM.Tutorial = true;
            GUI_panels_tutorials[TutorialProgress].SetActive(true);
            Time.timeScale = 0;
            TutInfoPanel.SetActive(true);
        }else
        {
            Time.timeScale = 1;
            TutInfoPanel.SetActive(false);
            TutorialTextInPauseMenu.text = "Manage the farm";
        }

        UpdateTutorialText();
    }

    void UpdateTutorialText()
    {   if (TutorialProgress < 10)
        {
            // The cases are listed out of numeric order: step 1 is watering, which comes before
            // the seeder at step 2. Steps 4, 5 and 6 share the harvest text, and step 9 hits
            // default and keeps the previous text.
            switch (TutorialProgress)
            {
                case 0:
                    txt.text = "Plow the field: "+ Progress +"/"+ProgressReq;
                    TutorialTextInPauseMenu.text = "Plow the field: " + Progress + "/" + ProgressReq;
                    break;

                case 2:
                    txt.text = "Attach the seeder and buy any seeds (you can find shop on the map)";
                    TutorialTextInPauseMenu.text = "Attach the seeder and buy any seeds (you can find shop on the map)";
                    break;

                case 3:
                    txt.text = "Plant seeds into plowed ground: " + Progress + "/" + ProgressReq;
                    TutorialTextInPauseMenu.text = "Plants seed into the water groud: " + Progress + "/" + ProgressReq;
                    break;

                case 1:
                    txt.text = "Attach sprinkler, buy water and water the filed " + Progress + "/" + ProgressReq;
                    TutorialTextInPauseMenu.text = "Choose the sprinkler, buy water and water the filed " + Progress + "/" + ProgressReq;
                    break;

                case 4:
                case 5:
                case 6:
                    txt.text = "Harvest agriculture when it is ripe: " + Progress + "/" + ProgressReq;
                    TutorialTextInPauseMenu.text = "Harvest agriculture when it is ripe: " + Progress + "/" + ProgressReq;
                    break;

                case 7:
                    txt.text = "Unload plants from harvester into suitable granary";
                    TutorialTextInPauseMenu.text = "Unload plants from harvester into suitable granary";
                    break;

                case 8:
                    txt.text = "Load agriculture into trailer and sell it"; 
                    TutorialTextInPauseMenu.text = "Load agriculture into trailer and sell it";
                    break;

                default:

                    break;


            }
        }


        // Recording Progress here is what stops Update from rebuilding the strings every frame.
        ProgressOld = Progress;
    }

	
	// Update is called once per frame
	void Update () {
        if (Progress != ProgressOld)
        {
            UpdateTutorialText();
        }
    }

    /// <summary>
    /// Has no effect on the tutorial state.
    /// </summary>
    public void PlowConnect()
    {
        
    }

    public void PlowWork()
    {
        if (TutorialProgress == 0)
        {
            // With ProgressReq at 150, the 150th call at step 0 moves to step 1, sets Progress
            // back to 0 and shows panel 1.
            Progress++;

            if (Progress >= ProgressReq)
            {
                ProgressOld = -10;
                TutorialProgress++;
                // Each step N opens panel N+1 once it is done, the panel of the step that follows.
                GUI_panels_tutorials[1].SetActive(true);
                Progress = 0;
                Time.timeScale = 0;
            }
        }
    }

    public void SeederLoaded()
    {
        if (TutorialProgress == 2)
        {
            ProgressOld = -10;
            TutorialProgress++;
            GUI_panels_tutorials[3].SetActive(true);
            Time.timeScale = 0;
        }
    }

    public void PlantSeeds()
    {
        if (TutorialProgress == 3)
        {
            Progress++;

            if (Progress>= ProgressReq)
            {
                ProgressOld = -10;
                TutorialProgress++;
                GUI_panels_tutorials[4].SetActive(true);
                Progress = 0;
                Time.timeScale = 0;
            }
        }
    }

    public void Watering()
    {
        if (TutorialProgress == 1)
        {
            Progress++;

            if (Progress >= ProgressReq)
            {
                ProgressOld = -10;
                TutorialProgress++;
                GUI_panels_tutorials[2].SetActive(true);
                Time.timeScale = 0;
                Progress = 0;
            }

        }
    }

    public void Fertilize()
    {
        if (TutorialProgress == 4)
        {
            ProgressOld = -10;
            TutorialProgress++;
            GUI_panels_tutorials[5].SetActive(true);
            Time.timeScale = 0;
        }
    }

    public void TimeSpeedUp()
    {
        if (TutorialProgress == 5)
        {
            ProgressOld = -10;
            TutorialProgress++;
            GUI_panels_tutorials[6].SetActive(true);
            Time.timeScale = 0;
        }
    }

    public void Harvest()
    {
        if (TutorialProgress == 6)
        {
            Progress++;

            if (Progress >= ProgressReq)
            {
                ProgressOld = -10;
                TutorialProgress++;
                GUI_panels_tutorials[7].SetActive(true);
                Progress = 0;
                Time.timeScale = 0;
            }
        }
    }

    public void UnloadHarvester()
    {
        if (TutorialProgress == 7)
        {
            ProgressOld = -10;
            TutorialProgress++;
            GUI_panels_tutorials[8].SetActive(true);
            Time.timeScale = 0;
        }
    }

    public void SellOnMarket()
    {
        if (TutorialProgress == 8)
        {
            ProgressOld = -10;
            TutorialProgress++;
            GUI_panels_tutorials[9].SetActive(true);
            Time.timeScale = 0;
        }
    }

    public void FinitaLaTutorialla()
    {
        if (TutorialProgress == 9)
        {
            // Raising TutorialProgress to 10 makes every action method above fail its step check
            // from now on.
            TutorialProgress++;
            GM.Tutorial = false;
            ACM.Tutorial = false;
            TutInfoPanel.SetActive(false);
        }
    }

}
