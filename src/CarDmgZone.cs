/*
 * Trigger zone on a car that deals ram damage to other players' cars. It acts only when the zone
 * belongs to the local player's car. Damage grows with the ramming car's speed, its speed lead
 * over the enemy and a downward landing onto the enemy. It is sent through the car's netcar and
 * shown as a damage number.
 */
using UnityEngine;
class CarDmgZone : MonoBehaviour
{
    mgCar car;
    Game g;
    public float dmgCoef = 1f;
    void Start()
    {
        g = FindObjectOfType<Game>();
        car = transform.root.GetComponent<mgCar>();
    }
    void OnTriggerEnter(Collider col)
    {
        if (car == null || car != g.player.drivingCar)
        {
            // A zone on any car other than the local player's turns its collider off at the first
            // contact, so only the local car's zone ever deals damage.
            GetComponent<Collider>().enabled = false;
            return;
        }
        print("CarDmgZone hit:" + col.name);
        mgCar enemy = col.gameObject.transform.root.GetComponent<mgCar>();
        // An empty pickup car has no player to take damage.
        if (enemy && enemy.player)
        {
            // Damage applies when either side is neutral or the two team names differ.
            if (car.player.teamName == "neutral" || enemy.player.teamName != car.player.teamName || enemy.player.teamName == "neutral")
            { // teams are at war with each other or at least one player is not in a team!
                // Ten seconds of spawn protection apply to both cars.
                if (enemy.player.secsSinceKilled < 10f || car.player.secsSinceKilled < 10f)
                {
                    print("No Damage during SPAWN!");
                    return;
                }
                if (enemy == car)
                {
                    print("ABORT enemy and car are the same!");
                    return;
                }
                // Worked example: own speed 30 and enemy speed 10 give -3 - 20*.2 = -7; after a
                // coefficient of 1 and the 0.4 factor, -2.8 is sent.
                float dmg = -car.rb.velocity.magnitude * .1f;
                if (car.rb.velocity.magnitude > enemy.rb.velocity.magnitude)
                { // car was the faster one, so extra dmg
                    dmg -= (car.rb.velocity.magnitude - enemy.rb.velocity.magnitude) * .2f;
                }
                if (car.rb.position.y > enemy.rb.position.y)
                {
                    // Only applies when this car is above the enemy and closing downward on it; a
                    // relative vertical speed of -5 adds -2.5.
                    if (car.rb.velocity.y - enemy.rb.velocity.y < 0)
                    {
                        dmg += (car.rb.velocity.y - enemy.rb.velocity.y) * .5f;
                    }
                }
                dmg *= dmgCoef;
                dmg *= 0.4f;
                if (car.netcar != null)
                {
                    car.netcar.doDamage(enemy.player, dmg);
                    // Only the displayed number is rescaled, after sending: -2.8 becomes floor(-1
                    // - 28) = -29.
                    dmg = Mathf.FloorToInt(-1f + (dmg * 10));
                    g.informDmg((int)dmg, enemy.tf.position);
                }
                else
                {
                    print("WARNING: CarDmgZone's enemy has no netcar to inform Dmg yet!");
                }
            }
        }
    }
}
