/*
 * Grows a fruit at a fixed spot on a timer. Update moves state from empty to ready after
 * Config.FRUIT_GROW_TIME seconds. While the state is ready, Init spawns a copy of the given fruit
 * prefab, and the next Update switches the state to full. While full, the fruit is pinned to this
 * point every frame until it is dragged; the fruit is then released and the timer starts again.
 */
using UnityEngine;

public class GrowPoint : MonoBehaviour
{
    public const int STATE_EMPTY = 0;
    public const int STATE_READY = 1;
    public const int STATE_FULL = 2;

    /// <summary>
    /// The value is one of the STATE_ constants; it is public, so other code can read or change it.
    /// </summary>
    public int state;
    private float timer;
    private GameObject fruit;
    private CharacterControl fruit_control;
    private Transform this_transform;
    private Transform fruit_transform;
    private Vector3 grow_pos;

    void Start()
    {
        this_transform = transform;
        state = STATE_EMPTY;
        timer = 0;
    }

    /// <summary>
    /// Init does nothing unless the state is STATE_READY.
    /// </summary>
    public void Init(GameObject _fruit)
    {
        if (state == STATE_READY)
        {
            // The prefab's z is kept, so the fruit keeps the depth of the prefab.
            grow_pos = new Vector3(this_transform.position.x, this_transform.position.y, _fruit.transform.position.z);
            fruit = Instantiate(_fruit, grow_pos, _fruit.transform.rotation);
            // Copying the prefab's name drops the "(Clone)" suffix that Unity adds to instantiated
            // objects.
            fruit.name = _fruit.name;
            fruit_transform = fruit.transform;
            fruit_control = fruit.GetComponent<CharacterControl>();
            fruit_control.SetSortingLayerForAllChilds(fruit.transform, "CharLayer0");
            fruit_control.on_tree = true;
            fruit_control.AddToTouchController();
        }
    }

    void Update()
    {
        switch (state)
        {
            case STATE_EMPTY:
                timer += Time.deltaTime;
                if (timer >= Config.FRUIT_GROW_TIME)
                {
                    state = STATE_READY;
                }
                break;
            case STATE_READY:
                if (fruit != null)
                {
                    state = STATE_FULL;
                }
                break;
            case STATE_FULL:
                // Dragging releases the fruit: it is marked for saving, every reference to it is
                // cleared, and growing starts again from zero.
                if (fruit_control != null && fruit_control.state == CharacterControl.STATE_DRAGGING)
                {
                    fruit_control.SetToSave();
                    fruit = null;
                    fruit_control = null;
                    fruit_transform = null;
                    state = STATE_EMPTY;
                    timer = 0;
                } else
                {
                    fruit_transform.position = new Vector3(this_transform.position.x, this_transform.position.y, fruit_transform.position.z);
                }
                break;
        }
    }
}
