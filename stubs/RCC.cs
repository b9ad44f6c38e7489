// Stand-in for the car-physics asset (RCC_*): its settings, the mobile-controller switch, the
// car controller's assist fields and the camera's modes. The car's speed comes from its body.
public static class RCC {
	public static void SetMobileController(RCC_Settings.MobileController mobileController) {
		RCC_Settings.Instance.mobileController = mobileController;
	}
}

public class RCC_Settings {
	public enum MobileController { TouchScreen, Gyro }

	public static RCC_Settings Instance = new RCC_Settings();
	public MobileController mobileController;
	public float gyroSensitivity = 1;
}

public class RCC_CarControllerV3 : UnityEngine.MonoBehaviour {
	public bool ESP, TCS, tractionHelper, steeringHelper;
	public float steerHelperAngularVelStrength, steerHelperLinearVelStrength, ESPStrength, ABSThreshold;
	public float driftAngle;
	public float maxspeed = 240;

	/// <summary>km/h along the car's forward.</summary>
	public float speed {
		get {
			UnityEngine.Vector3 v = GetComponent<UnityEngine.Rigidbody>().velocity, f = transform.forward;
			return (v.x * f.x + v.y * f.y + v.z * f.z) * 3.6f;
		}
	}
}

public class RCC_Camera : UnityEngine.MonoBehaviour {
	public enum CameraMode { TPS, FPS }

	public CameraMode cameraMode;

	public void ChangeCamera() { cameraMode = cameraMode == CameraMode.TPS ? CameraMode.FPS : CameraMode.TPS; }
}
