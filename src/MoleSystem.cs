/*
 * Base for per-mode mole logic. Subclasses implement Initiate, EventListener, Start and Update,
 * and the protected properties forward reads and writes to the owning MoleBehaviour. The timing
 * values come from that behaviour, which rescales them by difficulty in each OnEnable, so
 * moleBehaviour must be set before any property is used.
 */
using UnityEngine;

public abstract class MoleSystem
{
  public abstract void Initiate( MoleBehaviour moleBehaviour );
  public abstract void EventListener( EventData eventData );
  public abstract void Start();
  public abstract void Update();

  protected MoleBehaviour moleBehaviour { get; set; }

  protected bool activation
  {
    get { return moleBehaviour.activation; }
    set { moleBehaviour.activation = value; }
  }

  protected Vector3 position
  {
    get { return moleBehaviour.position; }
    set { moleBehaviour.position = value; }
  }

  protected Vector3 localRoation
  {
    get { return moleBehaviour.localRotation; }
    set { moleBehaviour.localRotation = value; }
  }

  protected string moleName
  {
    get { return moleBehaviour.moleName; }
  }

  protected Vector3 startPosition { get; set; } = new Vector3( 0, -2.5f, 0 );

  protected float tickTime { get; set; }

  public float spawnSpeed
  {
    get { return moleBehaviour.spawnSpeed; }
  }

  public float readyTime
  {
    get { return moleBehaviour.readyTime; }
  }

  public float waitingTime
  {
    get { return moleBehaviour.waitingTime; }
  }
}
