/*
 * Builds a stair-step path out of pooled boxes and runs a line of characters along it. makeWay
 * lays out the first boxes and the characters. Each player input goes to setForward or setTurn,
 * which compare the leader's box type with the next box's type and then either advance everyone or
 * punish the miss. A correct step adds boxes at the front with addWay and may drop the oldest one
 * with deleteWay, which also drops any character standing on it. Losing the leader starts
 * relayCharacter, and the isWait and isRelay flags hold back input and trimming meanwhile. Update
 * slides the board each frame so that the box four ahead of the leader stays near a fixed spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxMap : MonoBehaviour
{
    /// <summary>
    /// Singleton set by the first instance's Awake; later instances destroy their GameObject.
    /// </summary>
    public static BoxMap current;

    AudioSource audiosource;

    /// <summary>
    /// Characters still in the line. deleteCharacter lowers it, reset sets it, and setForward,
    /// setTurn and deleteWay return it so callers can see how many remain.
    /// </summary>
    public int character_count;
    /// <summary>
    /// Boxes created since the last reset, never decremented. It drives the color cycle, the trophy
    /// placement and the Skillz clock on every 200th box.
    /// </summary>
    private int box_count;
    /// <summary>
    /// Live characters in walking order. Index 0 is the leader, whose box decides every move check
    /// and the camera target.
    /// </summary>
    private ArrayList characterlist;

    public Dictionary<string, GameObject> dictionary_object;

    /// <summary>
    /// Path boxes from oldest at the back, removed by deleteWay, to newest at the front, added by
    /// makeBox.
    /// </summary>
    private LinkedList<GameObject> boxlist;
    private LinkedListNode<GameObject> last_node;

    /// <summary>
    /// Boxes currently in boxlist. addWay stops once it is above 200, and makeGem skips boxes while
    /// it is under 30.
    /// </summary>
    private int count;
    /// <summary>
    /// Length of one step. 15-degree steps use it whole and 30-degree steps use 90 percent of it.
    /// </summary>
    public float box_width = 80f;

    /// <summary>
    /// Kept by makeWay so relayCharacter can rebuild the line with the same character prefab.
    /// </summary>
    private string character_name;

    private int gem_count;
    public int GemCount { get { return gem_count; } set { gem_count = value; } }


    /// <summary>
    /// Set by relayCharacter and cleared by the next setForward or setTurn that gets past the
    /// isWait check. While it is set, deleteWay does nothing, so no box or character is dropped
    /// between a lost leader and the player's next input.
    /// </summary>
    private bool isRelay;
    /// <summary>
    /// True while relayCharacter or returnState is waiting; setForward and setTurn ignore input
    /// then.
    /// </summary>
    private bool isWait;

    /// <summary>
    /// Color index passed to Box.setState; it cycles from 0 to 10.
    /// </summary>
    private int box_color;

    void Awake()
    {
        if (current == null)
        {
            current = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
            // The lists are created here and never replaced; reset only empties them.
            boxlist = new LinkedList<GameObject>();
            characterlist = new ArrayList();

    }

    void Start()
    {
        // Shared prefab lookup taken from the pool, so ObjectPool.current must already be set when
        // this Start runs.
        dictionary_object = ObjectPool.current.dictionary_objects;
    }

    /// <summary>
    /// Hands the lead to the next character after the leader is lost. Starting the coroutine runs
    /// it up to the first wait at once, so isWait and isRelay are already set when StartCoroutine
    /// returns in deleteCharacter. After one second the new index 0 gets the fade-in move and input
    /// is accepted again.
    /// </summary>
    IEnumerator relayCharacter()
    {
        isWait = true;
        isRelay = true;
        GameManager.current.gameui.GetComponent<Game>().showMessage(Lang.current.Strings["wait"]);
        yield return new WaitForSeconds(1f);
        // If every character object is gone but the count says some remain, the line is rebuilt
        // from the start of the path.
        if (character_count > 0 && characterlist.Count <= 0)
        {
            makeAllCharacter(character_name);
        }
        // Read only after the wait, when deleteCharacter has already removed the lost leader, so
        // this is the next character in line.
        GameObject first_character = characterlist[0] as GameObject;
        Character first_character_script = first_character.GetComponent<Character>();
        first_character_script.move_function = first_character_script.move_Dest_Fadein;
        isWait = false;
        GameManager.current.gameui.GetComponent<Game>().showMessage(Lang.current.Strings["go"]);
    }

    /// <summary>
    /// Board position that Update eases toward. Update recomputes it every frame while there is a
    /// leader.
    /// </summary>
    Vector3 dest;
    void Update()
    {
        if(characterlist == null)
        {
            return;
        }

        if(characterlist.Count <= 0)
        {
            return;
        }

        // The camera target is the box four nodes ahead of the leader. If the chain is null before
        // the four steps are done, the board stays where it is this frame.
        GameObject character = characterlist[0] as GameObject;
        LinkedListNode<GameObject> t_node = character.GetComponent<Character>().Node;


        for(int i = 0; i < 4; i++)
        {
            if(t_node == null)
            {
                return;
            }
            t_node = t_node.Next;
        }

        GameObject target_box = t_node.Value;
        Vector3 target_pos = target_box.transform.localPosition;

        // 이동할 위치 계산
        dest = -target_pos;
        // The board is shifted by the negated box position, which puts that box at the parent's
        // origin, and then lowered by 4.
        dest.y -= 4f;

        Vector3 pos = transform.localPosition;

        // Each axis moves deltaTime times its remaining distance, which eases out. At 10 units
        // away and a deltaTime of 0.02, the axis moves 0.2 this frame. It snaps to the target only
        // when that step covers the whole distance, that is when the distance is zero or deltaTime
        // is at least 1.
        float move_speed = Time.deltaTime;
        float move_x_dist = Mathf.Abs(dest.x - pos.x);
        float move_y_dist = Mathf.Abs(dest.y - pos.y);

        if (Mathf.Abs(move_speed * move_x_dist) >= Mathf.Abs(dest.x - pos.x))
        {
            pos.x = dest.x;
        }
        else if (pos.x < dest.x)
        {
            pos.x += move_speed * move_x_dist;
        }
        else
        {
            pos.x -= move_speed * move_x_dist;
        }

        if (Mathf.Abs(move_speed * move_y_dist) >= Mathf.Abs(dest.y - pos.y))
        {
            pos.y = dest.y;
        }
        else if (pos.y < dest.y)
        {
            pos.y += move_speed * move_y_dist;
        }
        else
        {
            pos.y -= move_speed * move_y_dist;
        }

        // 보드판 이동 처리
        transform.localPosition = pos;
    }

    /// <summary>
    /// Sets the board target, but Update overwrites it every frame while a leader exists.
    /// </summary>
    public void Move(Vector3 dest)
    {
        this.dest = dest;
    }

    /// <summary>
    /// Builds a fresh path. With box_width 80, a 15-degree step is about 77.3 across and 20.7 up.
    /// Fifteen type-1 boxes give a straight start, then 25 addWay calls add one or two boxes each.
    /// boxlist must be empty, as after reset, so the first box lands one step from the origin.
    /// </summary>
    public void makeWay(string character_name)
    {
        float width = box_width * Mathf.Cos(15f * Mathf.Deg2Rad);
        float height = box_width * Mathf.Sin(15f * Mathf.Deg2Rad);

        for (int i = 0; i < 15; i++)
        {
            makeBox(width, height, 1);
        }

        for (int i = 0; i < 25; i++)
        {
            addWay();
        }

        this.character_name = character_name;
        makeAllCharacter(character_name);
    }

    /// <summary>
    /// Places character_count characters from the sixth box backwards: the leader on the sixth box
    /// and each follower one box behind, so the path needs at least six boxes. Followers are shrunk
    /// to 0.25 and set to 30 percent opacity, and the leader gets the fade-in move. The closing
    /// characterMoving then steps everyone forward one box, which leaves the leader on the seventh
    /// box.
    /// </summary>
    public void makeAllCharacter(string character_name)
    {
        LinkedListNode<GameObject> t_node = boxlist.First;

        for (int i = 0; i < 5; i++)
        {
            t_node = t_node.Next;
        }

        for (int i = 0; i < character_count; i++)
        {
            makeCharacter(t_node, character_name);
            t_node = t_node.Previous;
        }

        // Starts at 1 so the leader at index 0 keeps the scale set in makeCharacter.
        for (int i = 1; i < character_count; i++)
        {
            GameObject character = characterlist[i] as GameObject;

            Vector3 scale = character.transform.localScale;
            scale.x = 0.25f;
            scale.y = 0.25f;
            character.transform.localScale = scale;

            Color co = character.GetComponent<SpriteRenderer>().color;
            co.a = 0.3f;
            character.GetComponent<SpriteRenderer>().color = co;
        }

        GameObject character_first = characterlist[0] as GameObject;
        Character character_script = character_first.GetComponent<Character>();
        character_script.move_function = character_script.move_Dest_Fadein;

        characterMoving();
    }

    /// <summary>
    /// Appends one pooled box offset by (tile_width, tile_height) from the current last box, or
    /// placed at that offset when the list is empty. type records the step direction chosen in
    /// addWay: 0 is up-left at 30 degrees, 1 is up-right at 15 and 2 is down-right at 30. The move
    /// checks compare the types of neighboring boxes.
    /// </summary>
    public void makeBox(float tile_width, float tile_height, int type)
    {
        // 일반적인 T_Box 타입 설정
        GameObject prefab = ObjectPool.current.dictionary_objects["Box"];
        GameObject box = ObjectPool.current.GetObject(prefab);
        GameObject old = null;

        box.transform.SetParent(transform);
        box.SetActive(true);

        Vector3 pos = box.transform.localPosition;
        
        // 박스 생성시 포지션 지정
        if (boxlist.Count == 0)
        {
            pos.x = tile_width;
            pos.y = tile_height;

        }
        else
        {
            old = boxlist.Last.Value;
            Vector3 posOld = old.transform.localPosition;

            pos.x = posOld.x + tile_width;
            pos.y = posOld.y + tile_height;
        }
        box.transform.localPosition = pos;

        // 이전 보드와 현재 보드의 계단을 체크해서 레이어 설정
        // 15도 혹은 30도 상승인지 설정
        if (old != null)
        {
            SpriteRenderer old_sprite = old.GetComponent<SpriteRenderer>();
            SpriteRenderer box_sprite = box.GetComponent<SpriteRenderer>();
            // A descending box (type 2) draws one layer above the previous box. Every other type
            // draws one layer below it, so boxes higher up the stairs sit behind earlier ones.
            if (type == 2)
            {
                box_sprite.sortingOrder = old_sprite.sortingOrder + 1;
            }
            else
            {
                box_sprite.sortingOrder = old_sprite.sortingOrder - 1;
            }
        }

        // 보드판 정보 설정
        Box targetBox = box.GetComponent<Box>();
        targetBox.Gem = null;
        targetBox.Type = type;
        targetBox.reset();

        // 박스 리스트 지정
        boxlist.AddLast(box);
        // count tracks live boxes and falls in deleteWay; box_count below only grows until reset.
        count++;

        // 지금까지 생성된 보드판을 체크
        box_count++;
        // The color advances when box_count is 57, 107, 157 and so on, because (57 - 8) % 50 is
        // 49. Below 8 the C# remainder is negative and never matches.
        if ((box_count - 8) % 50 == 49)
        {
            box_color++;
            box_color %= 11;
        }
        targetBox.setState(box_color);

        // Outside Skillz mode, the box the leader reaches after BestPoint steps gets a trophy. The
        // leader first stands on box 7, so box number BestPoint + 7 matches. Apart from a trophy,
        // the first nine live boxes get no pickup.
        if (!GameManager.current.isSkillz)
        {
            if (box_count - 7 > 0 && box_count - 7 == GameManager.current.BestPoint)
            {
                makeTrophy(box, "Trophy");
            }
            else if (count < 10)
            {
                return;
            }
        }

        // One roll per box. In Skillz mode every 200th box gets a clock instead of a roll result.
        // Otherwise a roll above 295 offers a gem, which makeGem still refuses on a box that
        // already holds a pickup or while fewer than 30 boxes are live.
        int find_num = GameManager.current.RangeRandom(0, 300);

        // 스킬즈 시계 지급
        if (box_count % 200 == 0 && GameManager.current.isSkillz)
        {
            makeGem(box, "Clock");
        }
        else if (find_num > 295)
        {
            makeGem(box, "Gem");
        }
    }

    /// <summary>
    /// Takes a pooled character for character_name, falling back to the Penguin prefab for unknown
    /// names. It appends the character to characterlist and stands it on t_node; a null node adds
    /// nothing.
    /// </summary>
    private void makeCharacter(LinkedListNode<GameObject> t_node, string character_name)
    {
        if(t_node == null)
        {
            return;
        }

        GameObject object_character = null;
        if(ObjectPool.current.dictionary_objects.ContainsKey(character_name))
        {
            object_character = ObjectPool.current.dictionary_objects[character_name];
        }
        else
        {
            object_character = ObjectPool.current.dictionary_objects["Penguin"];
        }

        GameObject character = ObjectPool.current.GetObject(object_character);
        Character character_script = character.GetComponent<Character>();
        character_script.reset();
        character.SetActive(true);
        characterlist.Add(character);
        
        // Raises the sprite by two thirds of its rendered height so it stands on the box. The
        // world position is set before parenting, and SetParent keeps world position by default.
        Vector3 pos = t_node.Value.transform.position;
        pos.y += (character.GetComponent<Renderer>().bounds.size.y/3)*2;
        character.transform.position = pos;

        Vector3 scale = character.transform.localScale;
        scale.x = GameManager.current.object_scale;
        scale.y = GameManager.current.object_scale;
        character.transform.localScale = scale;
        character.transform.SetParent(transform);

        // Once the game has started, new characters begin nearly invisible at alpha 0.1.
        if (GameManager.current.isStart)
        {
            Color co_start = character.GetComponent<SpriteRenderer>().color;
            co_start.a = 0.1f;
            character.GetComponent<SpriteRenderer>().color = co_start;
        }

        character_script.Node = t_node;
        character_script.Move(pos);
    }

    /// <summary>
    /// Attaches a pooled pickup named gem_name, using Gem when the name is unknown. It skips a null
    /// box, a path with fewer than 30 live boxes and a box that already carries a pickup, so a
    /// trophy is never replaced. The pickup is drawn two layers above the box, the same layer a
    /// standing character gets.
    /// </summary>
    private void makeGem(GameObject box, string gem_name)
    {
        if (box == null)
        {
            return;
        }

        if(count < 30)
        {
            return;
        }

        Box box_script = box.GetComponent<Box>();
        if (box_script.Gem != null)
        {
            return;
        }

        GameObject object_gem = null;
        if(ObjectPool.current.dictionary_objects.ContainsKey(gem_name))
        {
            object_gem = ObjectPool.current.dictionary_objects[gem_name];
        }
        else
        {
            object_gem = ObjectPool.current.dictionary_objects["Gem"];
        }


        GameObject gem = ObjectPool.current.GetObject(object_gem);
        gem.SetActive(true);
        Gem gem_script = gem.GetComponent<Gem>();
        gem_script.reset();
        box_script.Gem = gem;

        Vector3 pos = box.transform.position;
        pos.y += (gem.GetComponent<Renderer>().bounds.size.y/3)*2;
        gem.transform.position = pos;
        gem.transform.SetParent(transform);

        SpriteRenderer gem_sprite = gem.GetComponent<SpriteRenderer>();
        SpriteRenderer box_sprite = box.GetComponent<SpriteRenderer>();
        gem_sprite.sortingOrder = box_sprite.sortingOrder + 2;
    }

    /// <summary>
    /// Places a pickup the same way as makeGem but without the live-box or occupied checks, so it
    /// overwrites any pickup reference on the box. The object is activated only after it has been
    /// positioned.
    /// </summary>
    private void makeTrophy(GameObject box, string gem_name)
    {
        if (box == null)
        {
            return;
        }

        GameObject object_gem = null;
        if (ObjectPool.current.dictionary_objects.ContainsKey(gem_name))
        {
            object_gem = ObjectPool.current.dictionary_objects[gem_name];
        }
        else
        {
            object_gem = ObjectPool.current.dictionary_objects["Trophy"];
        }

        GameObject gem = ObjectPool.current.GetObject(object_gem);
        Gem gem_script = gem.GetComponent<Gem>();
        gem_script.reset();

        Box box_script = box.GetComponent<Box>();
        box_script.Gem = gem;

        Vector3 pos = box.transform.position;
        pos.y += (gem.GetComponent<Renderer>().bounds.size.y / 3) * 2;


        gem.transform.position = pos;
        gem.transform.SetParent(transform);
        gem.SetActive(true);

        SpriteRenderer gem_sprite = gem.GetComponent<SpriteRenderer>();
        SpriteRenderer box_sprite = box.GetComponent<SpriteRenderer>();
        gem_sprite.sortingOrder = box_sprite.sortingOrder + 2;
    }

    /// <summary>
    /// Extends the path by one or two boxes, chosen from the last box's type. After type 0 comes 0
    /// or 1, after type 1 any type, and after type 2 only 1 or 2, so a switch between 0 and 2
    /// always passes through a type-1 box. Does nothing once more than 200 boxes are live.
    /// </summary>
    private void addWay()
    {
        if (count > 200)
        {
            return;
        }

        GameObject old = boxlist.Last.Value;
        Box box = old.GetComponent<Box>();
  
        // 30-degree steps are shortened to 90 percent, which is about 62.4 across and 36 up for
        // box_width 80.
        float width_30  = box_width * Mathf.Cos(30f * Mathf.Deg2Rad) * 0.9f;
        float height_30 = box_width * Mathf.Sin(30f * Mathf.Deg2Rad) * 0.9f;

        float width_15  = box_width * Mathf.Cos(15f * Mathf.Deg2Rad);
        float height_15 = box_width * Mathf.Sin(15f * Mathf.Deg2Rad);

        switch (box.Type)
        {
            case 0:
                {
                    int num = GameManager.current.RangeRandom(0, 2);
                    switch (num)
                    {
                        case 0:
                            makeBox(-width_30, height_30, num);
                            break;
                        case 1:
                            makeBox(width_15, height_15, num);

                            int num2 = GameManager.current.RangeRandom(0, 2);
                            if (num2 == 0)
                            {
                                makeBox(-width_30, height_30, num2);
                            }
                            else
                            {
                                makeBox(width_15, height_15, num2);
                            }
                            break;
                    }
                } break;
            case 1:
                {
                    int num = GameManager.current.RangeRandom(0, 3);
                    switch (num)
                    {
                        case 0:
                            makeBox(-width_30, height_30, num);
                            break;
                        // Two straight boxes at once lengthen a type-1 run.
                        case 1:
                            makeBox(width_15, height_15, num); 
                            makeBox(width_15, height_15, num);
                            break;
                        case 2:
                            makeBox(width_30, -height_30, num);
                            break;
                    }
                }
                break;
            case 2:
                {
                    int num = GameManager.current.RangeRandom(1, 3);
                    switch (num)
                    {
                        case 1:
                            makeBox(width_15, height_15, num);
                            int num2 = GameManager.current.RangeRandom(1, 3);
                            if (num2 == 1)
                            {
                                makeBox(width_15, height_15, num2);
                            }
                            else
                            {
                                makeBox(width_30, -height_30, num2);
                            }
                            break;
                        case 2:
                            makeBox(width_30, -height_30, num);
                            break;
                    }
                }
                break;
                    default:
                        break;
        }
    }

    /// <summary>
    /// Drops the oldest box of the path and returns the remaining character count. It is skipped
    /// while a relay is pending or when no characters are left. Any pickup on the box goes back to
    /// the pool first.
    /// </summary>
    public int deleteWay()
    {
        if(isRelay)
        {
            return character_count;
        }

        if(characterlist.Count <= 0)
        {
            return character_count;
        }

        LinkedListNode<GameObject> t_node = boxlist.First;
        GameObject gem = t_node.Value.GetComponent<Box>().Gem;
        if(gem != null)
        {
            gem.GetComponent<Gem>().deleteComplite();
            t_node.Value.GetComponent<Box>().Gem = null;
        }

        boxlist.RemoveFirst();
        Box box_script = t_node.Value.GetComponent<Box>();
        box_script.dropBox();
        count--;


        // A character whose Node is this box falls with it and leaves the line. The box's
        // Character link is cleared in either case.
        if (box_script.Character != null)
        {
            GameObject character = box_script.Character;
            Character character_script = box_script.Character.GetComponent<Character>();
            if (character_script.Node != null && character_script.Node.Value.Equals(t_node.Value))
            {
                if(characterlist[0].Equals(character))
                {
                    last_node = null;
                }

                character_script.dropCharacter(character.GetComponent<SpriteRenderer>().sortingOrder);
                deleteCharacter(character);

                
            }
            box_script.Character = null;

        }
        return character_count;
    }

    /// <summary>
    /// Removes one character from the line and lowers the count; null or unknown objects are
    /// ignored. Losing the leader while others remain starts relayCharacter, which pauses input for
    /// a second before the next character takes over. The UI warning is raised while characters
    /// remain.
    /// </summary>
    public void deleteCharacter(GameObject character)
    {
        if(character == null)
        {
            return;
        }

        if(characterlist.Count <= 0)
        {
            return;
        }

        if (!characterlist.Contains(character))
        {
            return;
        }

        if(characterlist.Count > 1)
        {
            GameManager.current.gameui.GetComponent<Game>().warning();
        }
        // The relay starts before the removal, but it reads characterlist[0] only after its
        // one-second wait, when the lost leader is already gone.
        if (characterlist[0].Equals(character) && character_count > 1)
        {
            StartCoroutine(relayCharacter());
        }
        character_count--;
        characterlist.Remove(character);

        if (character_count <= 0)
        {
            return;
        }
        
        GameManager.current.gameui.GetComponent<Game>().warning();
       
    }

    /// <summary>
    /// Completes a correct step. It extends the front, trims one box from the back when the leader
    /// is past the first four boxes, moves every character one box on, collects any pickup on the
    /// leader's new box and adds a point. Trimming before moving keeps the leader's index steady:
    /// at index 6, a trim brings it to 5 and the move brings it back to 6.
    /// </summary>
    public void successMove(Character character_script, GameObject next_box)
    {
        SoundManager.current.playmusic(character_script.walk);
        addWay();
        if (!checkBoxCount())
        {
            deleteWay();
        }
        characterMoving();

        collectingGem(next_box);

        GameManager.current.addGamePoint();
    }

    /// <summary>
    /// Input meaning keep going the same way; the step is correct when the next box has the same
    /// type as the leader's box. Below SkillzDifficulty 5, a wrong press only shows a warning and
    /// changes the sprite, and from difficulty 3 it also takes two seconds off the clock. From
    /// difficulty 5, the leader falls off via moveFalse. Returns character_count.
    /// </summary>
    public int setForward()
    {
        if (isWait)
        {
            return character_count;
        }

        // An input that gets past the isWait check after a relay turns trimming in deleteWay back
        // on.
        if (isRelay)
        {
            isRelay = false;
        }

        if (characterlist.Count <= 0)
        {
            return character_count;
        }


        GameObject character = characterlist[0] as GameObject;

        if (character == null)
        {
            return character_count;
        }

        Character character_script = character.GetComponent<Character>();

        Box box_script = character_script.Node.Value.GetComponent<Box>();
        GameObject next = character_script.Node.Next.Value;
        Box t_next = next.GetComponent<Box>();

        // 실패
        if (GameManager.current.SkillzDifficulty < 5)
        {
            if (box_script.Type != t_next.Type)
            {
                character_script.setState(box_script.Type);
                GameManager.current.gameui.GetComponent<Game>().warning();

                if (GameManager.current.SkillzDifficulty > 2)
                {
                    GameManager.current.AddCurrTime(-2);
                }
                return character_count;
            }
            successMove(character_script, next);
        }
        else
        {
            SoundManager.current.playmusic(character_script.walk);
            if (box_script.Type != t_next.Type)
            {
                // moveFalse runs at once up to its wait, so the leader is already out of
                // characterlist when characterMoving below advances the followers.
                StartCoroutine(moveFalse(character, true));
            }
            else
            {
                // The same work as successMove, in a different order and without a second walk
                // sound.
                addWay();
                if (!checkBoxCount())
                {
                    deleteWay();
                }
                GameManager.current.addGamePoint();
                collectingGem(next);
            }
            characterMoving();
        }
        return character_count;
    }

    /// <summary>
    /// Input meaning change direction; it is correct only when the next box's type differs from the
    /// leader's box type. Otherwise it mirrors setForward, including the difficulty rules and the
    /// returned count.
    /// </summary>
    public int setTurn()
    {
        if (isWait)
        {
            return character_count;
        }

        if (isRelay)
        {
            isRelay = false;
        }

        if (characterlist.Count <= 0)
        {
            return character_count;
        }

        GameObject character = characterlist[0] as GameObject;

        if (character == null)
        {
            return character_count;
        }

        Character character_script = character.GetComponent<Character>();

        // 실패
        SoundManager.current.playmusic(character_script.walk);
        Box box_script = character_script.Node.Value.GetComponent<Box>();
        GameObject next = character_script.Node.Next.Value;
        Box t_next = next.GetComponent<Box>();

        if (GameManager.current.SkillzDifficulty < 5)
        {
            if (box_script.Type == t_next.Type)
            {
                // A wrong turn flashes the other facing: sprite 1 on type 0 or 2 boxes and sprite
                // 2 on type 1. returnState restores the previous sprite after 0.1 seconds and
                // blocks input until then.
                if (box_script.Type == 0 || box_script.Type == 2)
                {
                    int type = character_script.getState();
                    character_script.setState(1);
                    StartCoroutine(returnState(character_script, type));
                }
                else
                {
                    int type = character_script.getState();
                    character_script.setState(2);
                    StartCoroutine(returnState(character_script, type));
                }
                GameManager.current.gameui.GetComponent<Game>().warning();

                if (GameManager.current.SkillzDifficulty > 2)
                {
                    GameManager.current.AddCurrTime(-2);
                }
                return character_count;
            }
            successMove(character_script, next);
        }
        else
        {
            SoundManager.current.playmusic(character_script.walk);

            if (box_script.Type == t_next.Type)
            {
                StartCoroutine(moveFalse(character, false));
            }
            else
            {
                addWay();
                if (!checkBoxCount())
                {
                    deleteWay();
                }
                GameManager.current.addGamePoint();
                collectingGem(next);
            }
            characterMoving();
        }
        return character_count;
    }

    /// <summary>
    /// Moves every character one node forward. For each one it clears the old box's Character link,
    /// targets the next box's local position raised by two thirds of the sprite height and links
    /// the new box. It also sets the sprite from the box type and draws it two layers above the
    /// box. Every character must have a Node with a Next.
    /// </summary>
    private void characterMoving()
    {
        if(characterlist.Count <= 0)
        {
            return;
        }

        foreach(GameObject obj in characterlist)
        {
            Character char_script = obj.GetComponent<Character>();

            Box box_script = char_script.Node.Value.GetComponent<Box>();
            box_script.Character = null;

            LinkedListNode<GameObject> node_next = char_script.Node.Next;
            char_script.Node = node_next;

            GameObject next = node_next.Value;
            Vector3 pos = next.transform.localPosition;
            pos.y += (obj.GetComponent<Renderer>().bounds.size.y/3)*2;
            char_script.Move(pos);

            Box n_box_script = next.GetComponent<Box>();
            n_box_script.Character = obj;

            char_script.setState(n_box_script.Type);

            SpriteRenderer box_sprite = next.GetComponent<SpriteRenderer>();
            SpriteRenderer char_sprite = obj.GetComponent<SpriteRenderer>();
            char_sprite.sortingOrder = box_sprite.sortingOrder + 2;

        }
    }

    /// <summary>
    /// Sends a character off the path after a wrong move at SkillzDifficulty 5 or above. The
    /// character leaves the line at once through deleteCharacter, and its Node is cleared. A wrong
    /// forward keeps going in the current box's direction. A wrong turn takes the other direction:
    /// 15 degrees up-right from type 0 or 2, and 30 degrees down-right from type 1. After 0.3
    /// seconds dropCharacter starts the fall with the computed layer.
    /// </summary>
    IEnumerator moveFalse(GameObject character, bool foward)
    {
        float width_30 = box_width * Mathf.Cos(30f * Mathf.Deg2Rad) * 0.9f;
        float height_30 = box_width * Mathf.Sin(30f * Mathf.Deg2Rad) * 0.9f;

        float width_15 = box_width * Mathf.Cos(15f * Mathf.Deg2Rad);
        float height_15 = box_width * Mathf.Sin(15f * Mathf.Deg2Rad);


        deleteCharacter(character);
        Character character_script = character.GetComponent<Character>();
        SpriteRenderer character_sprite = character.GetComponent<SpriteRenderer>();

        Box box_script = character_script.Node.Value.GetComponent<Box>();
        last_node =  character_script.Node.Previous;
        character_script.Node = null;
        
        Vector3 new_pos = character.transform.localPosition;
        int sortordering = 0;

        if (foward)
        {
            switch (box_script.Type)
            {
                case 0:
                    new_pos.x -= width_30;
                    new_pos.y += height_30;
                    character_script.Move(new_pos);
                    character_sprite.sortingOrder = character_sprite.sortingOrder - 1;
                    sortordering = character_sprite.sortingOrder - 2;
                    break;
                case 1:
                    new_pos.x += width_15;
                    new_pos.y += height_15;
                    character_script.Move(new_pos);
                    character_sprite.sortingOrder = character_sprite.sortingOrder - 1;
                    sortordering = character_sprite.sortingOrder - 2;
                    break;
                case 2:
                    new_pos.x += width_30;
                    new_pos.y -= height_30;
                    character_script.Move(new_pos);
                    sortordering = character_sprite.sortingOrder;
                    break;
            }
        }
        else
        {
            switch (box_script.Type)
            {
                case 0:
                    new_pos.x += width_15;
                    new_pos.y += height_15;
                    character_script.setState(1);
                    character_script.Move(new_pos);
                    character_sprite.sortingOrder = character_sprite.sortingOrder - 1;
                    sortordering = character_sprite.sortingOrder - 2;
                    break;
                case 1:
                    new_pos.x += width_30;
                    new_pos.y -= height_30;
                    character_script.setState(2);
                    character_script.Move(new_pos);
                    character_sprite.sortingOrder = character_sprite.sortingOrder - 1;
                    sortordering = character_sprite.sortingOrder;
                    break;
                case 2:
                    new_pos.x += width_15;
                    new_pos.y += height_15;
                    character_script.setState(1);
                    character_script.Move(new_pos);
                    character_sprite.sortingOrder = character_sprite.sortingOrder - 1;
                    sortordering = character_sprite.sortingOrder - 2;
                    break;
            }
        }
        yield return new WaitForSeconds(0.3f);
        character_script.dropCharacter(sortordering);
    }

    /// <summary>
    /// Returns true when the leader stands on one of the first four boxes of the list, meaning
    /// fewer than four boxes lie behind it; the callers then skip trimming. characterlist must hold
    /// a leader.
    /// </summary>
    private bool checkBoxCount()
    {
        GameObject character = characterlist[0] as GameObject;
        LinkedListNode<GameObject> t_node = boxlist.First;

        for(int i = 0; i < 4; i++)
        {
            if(t_node.Value.Equals(character.GetComponent<Character>().Node.Value))
            {
                return true;
            }
            t_node = t_node.Next;
        }

        return false;
    }

    /// <summary>
    /// Returns every character and box to the pool and zeroes the counters and flags, so the next
    /// makeWay starts a path whose box numbering begins at 1 again. It does not move the board or
    /// clear character_name. The new character_count is used by the next makeAllCharacter.
    /// </summary>
    public void reset(int character_count)
    {
        Debug.Log("Box map Reset : " + character_count);
        while (characterlist.Count > 0)
        {
            GameObject character = characterlist[0] as GameObject;
            Character character_script = character.GetComponent<Character>();
            character_script.deleteComplite();
            characterlist.Remove(character);
        }

        while (boxlist.Count > 0)
        {
            Box box = boxlist.First.Value.GetComponent<Box>();
            boxlist.RemoveFirst();
            box.deleteComplete();
        }

        // make reset
        box_color = 0;
        gem_count = 0;
        box_count = 0;
        count = 0;
        isRelay = false;
        isWait = false;
        this.character_count = character_count;
    }

    /// <summary>
    /// Takes the pickup on the box if it is still active. The reference is cleared before eatGem,
    /// so stepping onto the same box again finds nothing.
    /// </summary>
    void collectingGem(GameObject box)
    {
        Box box_script = box.GetComponent<Box>();

        if (box_script.Gem != null)
        {
            if (!box_script.Gem.activeInHierarchy)
            {
                return;
            }

            Gem gem_script = box_script.Gem.GetComponent<Gem>();

            box_script.Gem = null;

            gem_script.eatGem();
        }
    }

    /// <summary>
    /// Clock counterpart of collectingGem; it calls Clock.eatClock instead.
    /// </summary>
    void collectingTime(GameObject box)
    {
        Box box_script = box.GetComponent<Box>();

        if (box_script.Gem != null)
        {
            if (!box_script.Gem.activeInHierarchy)
            {
                return;
            }

            Clock clock_script = box_script.Gem.GetComponent<Clock>();

            box_script.Gem = null;

            clock_script.eatClock();
        }
    }

    /// <summary>
    /// Restores sprite index dir after 0.1 seconds. isWait blocks input meanwhile, so no new move
    /// changes the sprite before it is restored.
    /// </summary>
    IEnumerator returnState(Character character_script, int dir)
    {
        isWait = true;
        yield return new WaitForSeconds(0.1f);
        character_script.setState(dir);
        isWait = false;
    }


}
