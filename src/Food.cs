using UnityEngine;

public class Food : MonoBehaviour
{
    public float size = 10;
    public bool isSpecial;

    float eaten;

    /// <summary>
    /// The eaten share, 0..1.
    /// </summary>
    public float progress
    {
        get { return eaten / size; }
    }

    /// <summary>
    /// The item's Food; one is added to an item that has none.
    /// </summary>
    public static Food Check(GameObject item)
    {
        Food food = item.GetComponent<Food>();
        if (food == null)
        {
            food = item.AddComponent<Food>();
            food.isSpecial = item.CompareTag("specialFood");
        }
        return food;
    }

    /// <summary>
    /// Eats up to amount of what is left and returns the bite; the last bite finishes the food.
    /// </summary>
    public float Eat(EatAbility eater, float amount)
    {
        float bite = Mathf.Min(amount, size - eaten);
        eaten += bite;
        if (eaten >= size)
        {
            eater.Ate(size);
            Destroy(gameObject);
        }
        return bite;
    }
}
