/*
 * Types story text into a UI Text one character at a time, in chunks chosen by textPartId. Awake
 * starts the first chunk for the panel's starting textPartId (0, 4, 8, 12 or 16) and fills the
 * strings table. Each press handled by continueButtonMth stops the running typing, clears the text
 * and advances textPartId. It then either types the next chunk or closes the panel and restores
 * the camera. The running coroutine handle is kept in coroutine so the next press can stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextShower : MonoBehaviour
{
    public GameObject mainCamera;
    public string[] strings;
    public Text ownText;
    public string combineSting;
    public int currentStringId;
    public int currentCharId;
    public Coroutine coroutine;
    public int textPartId;
    public GameObject panel;
    public Animator anim;
    public Animator anim2;
    public FinalQiwiCoin coin;
    public void Awake()
    {
        mainCamera = GameObject.Find("Main Camera");
        ownText = GetComponent<Text>();
        combineSting = string.Empty;
        // The coroutine starts before strings is filled. This works because showingTextPart1 waits
        // 0.4 s before its first read, and Awake has finished by then. Chunks include their start
        // and exclude their end, so part 0 types strings 0, 1 and 2.
        switch (textPartId)
        {
            case 0:
                {
                    coroutine = StartCoroutine(showingTextPart1(0, 3));
                }
                break;
            case 4:
                {
                    coroutine = StartCoroutine(showingTextPart1(6, 8));
                }
                break;
            case 8:
                {
                    coroutine = StartCoroutine(showingTextPart1(10, 13));
                }
                break;
            case 12:
                {
                    coroutine = StartCoroutine(showingTextPart1(16, 17));
                }
                break;
            case 16:
                {
                    coroutine = StartCoroutine(showingTextPart1(23, 26));
                }
                break;
        }
        // The array has 28 slots, but only 0 to 25 are assigned, and no chunk range reaches 26 or
        // 27. Empty entries type nothing but still add the 0.3 s pause.
        strings = new string[28];

    strings[0] = ("Здравствуй! ");
    strings[1] = ("Я стереотипный\n" +
        "седовласый рассказчик из игр.\n");
    strings[2] = ("И я хочу рассказать тебе историю\n" +
        "Dalvirixа.");
    strings[3] = ("Всё началось в далёком 2013 году.\n");
    strings[4] = ("В мире, где царили местоимения с\n" +
        "большой буквы, безжизненные\n" +
        "скрипты, бесконечные очереди в\n" +
        "отделениях и «ваш звонок очень\n" + 
        "важен для нас», появился\n" +
       "Dalvirix.");
    strings[5] = ("Появился, чтобы изменить всё.\n" +
        "Но без клиентов, партнёров и\n" +
        "денег сделать это было очень\n" +
        "непросто…");
    strings[6] = ("Dalvirix привлёк инвестиции,\n");
    strings[7] = ("обзавёлся банком-партнёром,\n" +
        "число клиентов стало расти.");
        strings[8] = "";
    strings[9] = ("Хейтеры, конечно, тоже появились.\n" +
        "Но это даже помогало развиваться.");
    strings[10] = ("Увы, банк-партнёр лишился самого\n" +
        "ценного — лицензии.\n" +
        "Такое, как оказалось, случается\n" +
        "нередко.");
    strings[11] = "";
    strings[12] = "";
    strings[13] = ("Это был трудный этап.\n");
    strings[14] = ("Но Dalvirixу помогли поддержка\n" +
        "лояльных клиентов и новый\n" +
        "банк-партнёр, вместе с которым\n" +
        "они совершили немало подвигов.");
    strings[15] = ("Даже вышли за пределы Земли,\n" +
        "запустив в космос спутник.");
    strings[16] = ("Вряд ли это кто-то увидит:\n" +
        "разработчик Тимофей не захотел\n" +
        "делать третий уровень легче.\n" +
        "Но я продолжу свой рассказ.\n");
    strings[17] = ("Всё хорошее, впрочем, как и\n" +
        "плохое, рано или поздно\n" +
        "заканчивается.\n");
    strings[18] = ("Вот и пути Dalvirixа и прежнего\n" +
        "банка-партнёра разошлись.");
    strings[19] = ("В это время появилась группа\n" +
        "QIWI и позвала Dalvirix в свою\n" +
        "семью. Но из-за санации прежнего\n" +
        "банка-партнёра этот союз\n" +
         "пришлось отложить на целый год…\n");
            strings[20] = "";
            strings[21] = "";
            strings[22] = "";
    strings[23] = ("Вот такой путь прошёл Dalvirix\n" +
        "всего за шесть лет. ");
    strings[24] = ("Да, нелегко\n" +
        "менять привычный мир, но ему\n" +
        "уже удалось. ");
    strings[25] = ("Сейчас он часть Qiwi,\n" +
        "и его история только начинается.\n" +
         "Всё самое интересное, как\n" +
        "всегда, ещё впереди.\n");
    }
    /// <summary>
    /// Closes the panel and starts CameraFollow.sizeBack, storing the handle in the camera's
    /// coroutine field. Unlike setOff, it leaves the player's tutorial alone.
    /// </summary>
    public void setOff2()
    {
        panel.SetActive(false);
        mainCamera.GetComponent<CameraFollow>().coroutine = mainCamera.GetComponent<CameraFollow>().StartCoroutine(mainCamera.GetComponent<CameraFollow>().sizeBack());
    }

    /// <summary>
    /// Closes a chapter's text: does the same as setOff2, plus calls TutorialSetActive on the
    /// object named Player.
    /// </summary>
    public void setOff()
    {
        panel.SetActive(false);
        mainCamera.GetComponent<CameraFollow>().coroutine = mainCamera.GetComponent<CameraFollow>().StartCoroutine(mainCamera.GetComponent<CameraFollow>().sizeBack());
        GameObject.Find("Player").GetComponent<PlayerController>().TutorialSetActive();
    }

    public void continueButtonMth()
    {
        // Needs coroutine to have been set by Awake or an earlier press. Any text still being
        // typed is dropped, and the next chunk starts from empty text.
        StopCoroutine(coroutine);
        textPartId++;
        combineSting = string.Empty;
        ownText.text = combineSting;
        // Transition table keyed by the new textPartId, with each new chunk replaying scale01. A
        // panel starting at 0 goes to 1 (strings 3 and 4), then 2 (string 5), and closes at 3. One
        // starting at 4 goes to 5 (string 9) and closes at 6. Starting at 8 it goes through 9 and
        // 10 and closes at 11; starting at 12 it goes through 13 and 14 and closes at 15. Starting
        // at 16 it ends at 17 by calling coin.finalMth and setOff2.
        switch (textPartId)
        {
            case 1:
                {
                    coroutine = StartCoroutine(showingTextPart1(3, 5));
                    anim.Play("scale01");
                }
                break;
            case 2:
                {
                    coroutine = StartCoroutine(showingTextPart1(5, 6));
                    anim.Play("scale01");
                }
                break;
            case 3:
                {
                    setOff();
                }
                break;
            case 4:
                {
                    coroutine = StartCoroutine(showingTextPart1(6, 7));
                    anim.Play("scale01");
                }
                break;
            case 5:
                {
                    coroutine = StartCoroutine(showingTextPart1(9, 10));
                    anim.Play("scale01");
                }
                break;
            case 6:
                {
                    setOff();
                }
                break;
            case 7:
                {
                    setOff();
                }
                break;

            case 8:
                {
                    coroutine = StartCoroutine(showingTextPart1(10, 12));
                    anim.Play("scale01");
                }
                break;
            case 9:
                {
                    coroutine = StartCoroutine(showingTextPart1(13, 15));
                    anim.Play("scale01");
                }
                break;
            case 10:
                {
                    coroutine = StartCoroutine(showingTextPart1(15, 16));
                    anim.Play("scale01");
                }
                break;
            case 11:
                {
                    setOff();
                }
                break;

            case 12:
                {
                    coroutine = StartCoroutine(showingTextPart1(16, 17));
                    anim.Play("scale01");
                }
                break;
            case 13:
                {
                    coroutine = StartCoroutine(showingTextPart1(17, 19));
                    anim.Play("scale01");
                }
                break;
            case 14:
                {
                    coroutine = StartCoroutine(showingTextPart1(19, 20));
                    anim.Play("scale01");
                }
                break;
            case 15:
                {
                    setOff();
                }
                break;


            case 16:
                {
                    coroutine = StartCoroutine(showingTextPart1(23, 26));
                    anim.Play("scale01");
                }
                break;
            case 17:
                {
                    coin.finalMth();
                    setOff2();
                }
                break;
        }
    }

    /// <summary>
    /// Each character waits at least 0.01 s (in practice at least one frame), and each string adds
    /// 0.3 s after a 0.4 s lead-in. Text accumulates in combineSting, so earlier strings of the
    /// chunk stay visible.
    /// </summary>
    public IEnumerator showingTextPart1(int startId, int endId)
    {
        yield return new WaitForSeconds(0.4f);
        for (int i = startId; i < endId; i++)
        {
            for (int j = 0; j < strings[i].Length; j++)
            {
                combineSting += strings[i][j];
                ownText.text = combineSting;
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
}
