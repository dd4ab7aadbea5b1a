/*
 * Stand-in for the native ball physics library "Trajectory" that 004_Form/src/Trajectory/Wrapper.cs
 * calls (DllImport "Trajectory"); it is not that library. It has the same 41 entry points and computes,
 * one physics step at a time, what the Unity rigidbody of the ball does not: the engine moves the ball
 * with gravity and stops it at the ground, this model returns
 *   in flight: the aerodynamic force (drag and Magnus lift from velocity less wind, angular velocity,
 *     radius and the density of air, or of water when InWater) and the spin-decay torque;
 *   on the ground (Contact, with the ground normal passed in): at touchdown the friction impulse of the
 *     impact (friction coefficient GroundCoeffContactVelreduce / g, on the speed into the ground the ball
 *     had in the air), then sliding friction of GroundCoeffContactVelreduce m/s^2 against the slip of the
 *     contact point until the ball rolls, then rolling resistance of GroundCoeffRollResistance m/s^2, and
 *     at rest zero velocity, spin and force.
 * Force is in newtons (the caller adds it with AddForce); Torque is the change of angular velocity it
 * gives over the step (the caller adds it to the angular velocity).
 * Built by 004_Form/ProjectorManager.csproj into libTrajectory.so beside ProjectorManager.exe.
 */
#include <math.h>
#include <stdlib.h>

typedef struct { float x, y, z; } vec;
typedef struct { int valid; float x, y, z; } GenericVector; /* Wrapper.GenericVector: bool is a 4-byte BOOL */
typedef struct { int valid; int value; } GenericInt;

typedef struct {
	float HAng, VAng, BallSpeed, ClubSpeed, BackSpin, SideSpin, nAxisX, nAxisY, nAxisZ, TotalRpm;
	int SimulateSpin;
} CStartParam;

typedef struct {
	int InWater, Contact, ContactFilter;
	float Radius, Mass, GroundCoeffContactVelreduce, GroundCoeffRollResistance, StepSize;
	vec BallPos1, Velocity, Wind, AngularVelocity, GroundNormal;
} CParameter;

typedef struct { GenericVector Force, Torque, Velocity, AngularVelocity; GenericInt ContactFilter; } CResult;

typedef struct { vec Position, Velocity; } CEndParam;

/* The model's state between steps: set going by Init and Impact. */
static struct {
	int valid, spin, contact;
	CStartParam start;
	vec velocity[2], position; /* the last two velocities in flight: the engine may have stopped the last */
} model;

static const float Gravity = 9.81f, AirDensity = 1.204f, WaterDensity = 998.0f, Pi = 3.14159265f;

static vec make(float x, float y, float z) { vec v = { x, y, z }; return v; }
static vec add(vec a, vec b) { return make(a.x + b.x, a.y + b.y, a.z + b.z); }
static vec scale(vec a, float s) { return make(a.x * s, a.y * s, a.z * s); }
static float dot(vec a, vec b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
static float length(vec a) { return sqrtf(dot(a, a)); }
static vec cross(vec a, vec b) { return make(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
static vec unit(vec a) { float l = length(a); return l > 0 ? scale(a, 1 / l) : make(0, 0, 0); }
static void put(GenericVector *out, vec v) { out->valid = 1; out->x = v.x; out->y = v.y; out->z = v.z; }

void Init(int valid)
{
	model.valid = valid;
	model.spin = 1;
	model.contact = 0;
	model.velocity[0] = model.velocity[1] = make(0, 0, 0);
}

/* The launch: kept with the model; the flight takes its velocity and spin from each step. */
void Impact(CStartParam *start)
{
	model.start = *start;
	model.spin = start->SimulateSpin;
	model.contact = 0;
}

/* Drag and lift; the spin decays under the air's torque. */
static void Flight(const CParameter *p, CResult *r, float inertia)
{
	vec v = add(p->Velocity, scale(p->Wind, -1));
	float speed = length(v), omega = model.spin ? length(p->AngularVelocity) : 0;
	if (speed <= 0)
	{
		return;
	}
	float area = Pi * p->Radius * p->Radius;
	float q = 0.5f * (p->InWater ? WaterDensity : AirDensity) * area * speed * speed;
	float s = p->Radius * omega / speed, sl = s < 0.3f ? s : 0.3f;
	float cd = 0.171f + 0.62f * sl, cl = 1.99f * sl - 3.25f * sl * sl, cm = 0.01f * s;
	vec force = add(scale(v, -q * cd / speed), scale(unit(cross(p->AngularVelocity, v)), omega > 0 ? q * cl : 0));
	put(&r->Force, force);
	put(&r->Torque, scale(unit(p->AngularVelocity), -q * 2 * p->Radius * cm / inertia * p->StepSize));
}

/* Impact, sliding and rolling on the ground under the normal n. */
static void Ground(const CParameter *p, CResult *r, vec n, float inertia)
{
	float m = p->Mass, step = p->StepSize, slide = p->GroundCoeffContactVelreduce, roll = p->GroundCoeffRollResistance;
	vec v = p->Velocity, w = p->AngularVelocity, arm = scale(n, -p->Radius);
	vec vt = add(v, scale(n, -dot(v, n)));
	if (!model.contact)
	{
		/* Touchdown: the impact's friction impulse, at most what stops the slip of the contact point. */
		float into = fmaxf(-dot(model.velocity[0], n), -dot(model.velocity[1], n));
		vec slip = add(vt, cross(w, arm));
		float impulse = fminf(slide / Gravity * (into > 0 ? into : 0), length(slip) / (1 + m * p->Radius * p->Radius / inertia));
		vec j = scale(unit(slip), -impulse * m);
		vt = add(vt, scale(j, 1 / m));
		w = add(w, scale(cross(arm, j), 1 / inertia));
		put(&r->Velocity, vt);
		put(&r->AngularVelocity, w);
	}
	vec slip = add(vt, cross(w, arm));
	if (length(slip) > slide * step * (1 + m * p->Radius * p->Radius / inertia))
	{
		vec friction = scale(unit(slip), -m * slide);
		put(&r->Force, friction);
		put(&r->Torque, scale(cross(arm, friction), step / inertia));
	}
	else if (length(vt) > roll * step)
	{
		put(&r->Force, scale(unit(vt), -m * roll));
		put(&r->AngularVelocity, scale(cross(n, vt), 1 / p->Radius));
	}
	else
	{
		put(&r->Force, make(0, 0, 0));
		put(&r->Velocity, make(0, 0, 0));
		put(&r->AngularVelocity, make(0, 0, 0));
	}
}

void Calculation(CParameter *p, CResult *r)
{
	static const CResult none;
	*r = none;
	if (!model.valid)
	{
		return;
	}
	float inertia = 0.4f * p->Mass * p->Radius * p->Radius;
	vec n = unit(p->GroundNormal);
	if (p->Contact && length(n) > 0)
	{
		Ground(p, r, n, inertia);
	}
	else
	{
		Flight(p, r, inertia);
		model.velocity[0] = model.velocity[1];
		model.velocity[1] = p->Velocity;
	}
	model.contact = p->Contact && length(n) > 0;
	model.position = p->BallPos1;
}

/* The end of the flight: where the ball was last and how fast it went. */
void Confirmation(CEndParam *end)
{
	end->Position = model.position;
	end->Velocity = model.velocity[1];
}

CStartParam *CreateCStartParam(void) { return calloc(1, sizeof(CStartParam)); }
void DisposeCStartParam(CStartParam *o) { free(o); }
CParameter *CreateCParameter(void) { return calloc(1, sizeof(CParameter)); }
void DisposeCParameter(CParameter *o) { free(o); }
CResult *CreateCResult(void) { return calloc(1, sizeof(CResult)); }
void DisposeCResult(CResult *o) { free(o); }
CEndParam *CreateCEndParam(void) { return calloc(1, sizeof(CEndParam)); }
void DisposeCEndParam(CEndParam *o) { free(o); }

void SetHAng(CStartParam *o, float v) { o->HAng = v; }
void SetVAng(CStartParam *o, float v) { o->VAng = v; }
void SetBallSpeed(CStartParam *o, float v) { o->BallSpeed = v; }
void SetClubSpeed(CStartParam *o, float v) { o->ClubSpeed = v; }
void SetBackSpin(CStartParam *o, float v) { o->BackSpin = v; }
void SetSideSpin(CStartParam *o, float v) { o->SideSpin = v; }
void SetnAxisX(CStartParam *o, float v) { o->nAxisX = v; }
void SetnAxisY(CStartParam *o, float v) { o->nAxisY = v; }
void SetnAxisZ(CStartParam *o, float v) { o->nAxisZ = v; }
void SetTotalRpm(CStartParam *o, float v) { o->TotalRpm = v; }
void SetSimulateSpin(CStartParam *o, int v) { o->SimulateSpin = v; }

void SetInWater(CParameter *o, int v) { o->InWater = v; }
void SetContact(CParameter *o, int v) { o->Contact = v; }
void SetContactFilter(CParameter *o, int v) { o->ContactFilter = v; }
void SetRadius(CParameter *o, float v) { o->Radius = v; }
void SetMass(CParameter *o, float v) { o->Mass = v; }
void SetGroundCoeffContactVelreduce(CParameter *o, float v) { o->GroundCoeffContactVelreduce = v; }
void SetGroundCoeffRollResistance(CParameter *o, float v) { o->GroundCoeffRollResistance = v; }
void SetStepSize(CParameter *o, float v) { o->StepSize = v; }
void SetBallPos1(CParameter *o, float x, float y, float z) { o->BallPos1 = make(x, y, z); }
void SetVelocity(CParameter *o, float x, float y, float z) { o->Velocity = make(x, y, z); }
void SetWind(CParameter *o, float x, float y, float z) { o->Wind = make(x, y, z); }
void SetAngularVelocity(CParameter *o, float x, float y, float z) { o->AngularVelocity = make(x, y, z); }
void SetGroundNormal(CParameter *o, float x, float y, float z) { o->GroundNormal = make(x, y, z); }

void GetForce(CResult *o, GenericVector *v) { *v = o->Force; }
void GetTorque(CResult *o, GenericVector *v) { *v = o->Torque; }
void GetVelocity(CResult *o, GenericVector *v) { *v = o->Velocity; }
void GetAngularVelocity(CResult *o, GenericVector *v) { *v = o->AngularVelocity; }
/* This model keeps no contact filter: the value is never valid. */
void GetContactFilter(CResult *o, GenericInt *v) { *v = o->ContactFilter; }
