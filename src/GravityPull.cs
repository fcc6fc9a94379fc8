/*
 * Runs the car's per-physics-step gravity and recovery logic. FixedUpdate picks a reference
 * direction from the car's height relative to the Gravitron, measures the car's tilt against it,
 * and applies its own gravity force only in interstellar scenes, where Start turned off built-in
 * gravity. The same step flags a car that is tilted and nearly still, and sets gravity, drag and a
 * constant wall force from the CarControl's grounded and wallWalk state. DoHardReset and
 * ResetCarNew use that flag to stop the car and set it back upright.
 */
using UnityEngine;

public class GravityPull : MonoBehaviour 
{

	public float gravity =  9.8f;
	public float vectorAngle;
	public float dotProduct;

	private GameSession session;
	private Gravitron gravitron;

	private CarControl currentCarControl;

	private ConstantForce cForce;
	public  bool carFlippedAndStationary = false;

	private Rigidbody _rigidbody;
	/// <summary>
	/// Caches the Rigidbody on first use.
	/// </summary>
	public Rigidbody rigidbody
	{
		get
		{
			if(_rigidbody == null)
			{
				_rigidbody = GetComponent<Rigidbody>();
			}
			return _rigidbody;
		}
	}

	void Start () 
	{
		session = GameSession.Instance;
		gravitron = Gravitron.instance;

        if(SceneParameters.Instance.Interstellar)
        {
            rigidbody.useGravity = false;
        }

		currentCarControl = this.gameObject.GetComponent<CarControl>();
		cForce = this.gameObject.GetComponent<ConstantForce>();
	}

	public void DoHardReset()
	{
		if(carFlippedAndStationary) { ResetCarNew(); }
	}

	void FixedUpdate () 
	{

		// With no Gravitron the reference is world down.
		Vector3 up =  Vector3.down;

		if(gravitron != null)
		{
			if(transform.position.y < gravitron.transform.position.y) 
			{
				up = Vector3.down;
			}
			else
			{
				up = Vector3.up;
			}
		}
	
		vectorAngle = Vector3.Angle(transform.up, up);

		// Worked example with no Gravitron: an upright car has transform.up (0,1,0) against
		// (0,-1,0), so dot is -1 and it is not flagged; a car on its side gives 0.
		dotProduct = Vector3.Dot(transform.up, up);

		// Scales only y, e.g. gravity 9.8 and mass 1000 give a force of 9800 along y.
		up.y *= gravity * rigidbody.mass;

        if(SceneParameters.Instance.Interstellar)
        {
		    rigidbody.AddForce(up, ForceMode.Force);
        }

		// Flagged only when dot is above -0.3 and both linear and angular speed are under 0.5.
		if(dotProduct > -0.3f)
		{
			if(rigidbody.velocity.magnitude < 0.5f)
			{
				if(rigidbody.angularVelocity.magnitude < 0.5f)
				{
					carFlippedAndStationary = true;
				}
				else
				{
					carFlippedAndStationary = false;
				}
			}
			else
			{
				carFlippedAndStationary = false;
			}
		}
		else
		{
			carFlippedAndStationary = false;
		}


		if(!currentCarControl.grounded && !currentCarControl.wallWalk)
		{

			rigidbody.drag = 0;
			// The gravity set here is used by the force on the next physics step, since this
			// step's force is already applied.
			gravity = session.airGravity;// make gravity much less while in air
			rigidbody.angularDrag = session.angularDrag;
    
		}
		else
		{

			if(currentCarControl.wallWalk && rigidbody.velocity.magnitude > 1)
			{
				// jumpvalue's rocketForce wins when jumpvalue is set; otherwise the session's own
				// rocketForce is used.
				Vector3 myforce = (session.jumpvalue) ? session.jumpvalue.rocketForce : session.rocketForce;
			
				gravity = 0;
		
				rigidbody.angularDrag = 0;
				rigidbody.drag = session.drag;
				
				if(cForce)
				{
					// The wall force grows by a quarter per wheel on the wall: four wheels give
					// the full rocketForce.y, two give half.
					cForce.relativeForce = new Vector3(0 , myforce.y * currentCarControl.wheelWallCount * 0.25f, 0);
				}	
			}
			else
			{
				gravity = 9.8f;
				rigidbody.angularDrag = 0;
				rigidbody.drag = 0;
				
				if(cForce)
				{
					cForce.relativeForce = Vector3.zero;
				}	
			}
		}
	}

	void Update () 
	{
	}

	/// <summary>
	/// Keeps only yaw; above the Gravitron the car is rolled 180 degrees and moved 1 unit down,
	/// otherwise it is set level and moved 1 unit up. With max distance 100, MoveTowards always
	/// reaches the 1-unit target. Velocities are zeroed and the car is left braking with no motor
	/// or steering input.
	/// </summary>
	public void ResetCarNew()
	{
		Vector3 upVect = Vector3.up;
		Vector3 euler  = transform.localEulerAngles;
		euler.x = 0;
		euler.z = 0;
		if (Gravitron.instance != null)
		{
			if(transform.position.y > Gravitron.instance.transform.position.y) 
			{
				upVect = Vector3.down;
				euler.x = 0;
				euler.z = 180;
			}
			else
			{
				upVect = Vector3.up;
				euler.x = 0;
				euler.z = 0;
			}
		}
		
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		transform.localEulerAngles = euler;
		transform.position = Vector3.MoveTowards(transform.position, transform.position + upVect * 1, 100);
		CarControl cc = GetComponent<CarControl>();
		cc.brakeInput = 1;
		cc.motorInput = 0;
		cc.steerInput = 0;
	}
}
