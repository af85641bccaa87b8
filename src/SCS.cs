using UnityEngine;

public class SCS : MonoBehaviour
{
    public Transform Player;
    public float CloudsSpeed;//Velocidad de las nubes.
    // Update is called once per frame
    void Update()
    {
        // Without a player the sky stays put and stops turning.
        if (!Player)
        {
            return;
        }
        gameObject.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, Player.transform.position.z);//Para que el gameObject siga al jugador.
        // Scaling by deltaTime makes CloudsSpeed degrees per second, independent of frame rate.
        transform.Rotate(0, Time.deltaTime * CloudsSpeed, 0); //Para que rote a lo largo del eje y y la velocidad de las nubes.

    }
}
