using System;
using UnityEngine;

namespace PhysicsTools {
	public class Winch : MonoBehaviour {
		// Newton per MeterSec
		public float brakeForce;
		public float heaveTorque;
		public float tensionTorque;
		public float radius;
		// length and radius for inertia computation
		public float length;
		/// <summary>
		/// Used as a divisor in FixedUpdate, so it must be set non-zero; the constructor leaves it
		/// at 0.
		/// </summary>
		public float inertia;
		public float maxRopeLength;
		public float minRopeLength;
		public float rpm;
		public float maxRPM;
		private float omega;
		public Rope rope;
		
		public Winch ()
		{
			radius = 1f;
			length = 1f;
			maxRPM = 1f;
			omega = 0;
		}
		
		void FixedUpdate ()
		{
			// The inertial equ.
			float dt = Time.fixedDeltaTime;
			// total brake torque and heave torque
			float totTorq = tensionTorqueValue () - heaveTorque;
			// Angular acceleration
			float alpha = totTorq / inertia;
			// Max acceleration
			float alpha_dot = brakeForce * radius / inertia;
			float omega_next = omega + alpha * dt;
			// The drum turns only while shortening above minRopeLength, or lengthening below
			// maxRopeLength; otherwise omega is reset to 0.
			if ((alpha < 0 &&
			     rope.getLength () > minRopeLength) ||
					 (alpha > 0 &&
			     alpha > alpha_dot && rope.getLength () < maxRopeLength)) {
				// As the brake force decelerate the winch, the sign of angular speed is changing.
				if (omega_next > 0 && (omega_next - alpha_dot * dt) < 0) {
					omega_next = 0;
				} else if (omega_next < 0 && (omega_next + alpha_dot * dt) > 0) {
					omega_next = 0;
				} else if (omega_next > 0) {
					omega_next -= alpha_dot * dt;
				} else if (omega_next < 0) {
					omega_next += alpha_dot * dt;
				}
				omega = omega_next;
				float linearSpeed = getLinearSpeed ();
				// The rope length changes by omega * radius * dt.
				rope.changeLength (linearSpeed * dt);
			} else {
				omega = 0;
			}
			// The total brake torque is not big enough to over come the heave torque
			// or rope is too long/short
			// Convert rotation speed from Angular Sec to RPM
			rpm = omega / 6.28318f * 60;
			if (System.Math.Abs (rpm) > maxRPM) {
				if (rpm < 0) {
					rpm = -maxRPM;
				} else {
					rpm = maxRPM;
				}
			}
			omega = rpm / 60 * 6.28318f;
		}
		
		float tensionTorqueValue ()
		{
			tensionTorque = radius * getTension ();
			return tensionTorque;
		}
		
		float getLinearSpeed ()
		{
			return omega * radius;
		}
		
		float getTension ()
		{
			return rope.getTension ();
		}
	}
}
