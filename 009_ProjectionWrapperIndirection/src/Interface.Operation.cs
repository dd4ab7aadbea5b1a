using System;
using System.Collections.Generic;
using System.Net.Sockets;

using Direct = Projection.WrapperDirect;

namespace Projection.WrapperIndirection
{
    /// <summary>
    /// The operations: Shot and ClearShot send the Shot and Reset frames to ProjectorManager in
    /// the direct side's wire types.
    /// </summary>
    public partial class Interface
    {
        UdpClient m_client = new UdpClient();

        /// <summary>
        /// Starts ProjectorManager the way the direct side does, unless it is already running.
        /// </summary>
        public void Initialize2(Parameter.Initialize origin)
        {
            Direct.Interface.Start(origin.ProjectorManager, origin.Timeout);
        }

        /// <summary>
        /// Each label becomes the measurement under its slot's number, {Name, Format = Value},
        /// and the Labels entry of that slot points at it.
        /// </summary>
        public void Shot(Result.Shot origin)
        {
            Direct.Result.Shot shot = new Direct.Result.Shot
            {
                ClubCategory = (Direct.Club.EnumCategory)origin.ClubCategory,
                ClubIndexName = origin.ClubIndexName,
                ClubShotNo = origin.ClubShotNo,
                ClubColor = origin.ClubColor,
                // ProjectorManager reads the impact frame unsigned.
                ImpactFrame = Math.Max(origin.ImpactFrame, 0),
                ShowClubPath = origin.ShowClubPath,
                ShowFace = origin.ShowFace,
                ShowLogo = origin.ShowLogo,
            };

            foreach (Result.Frame frame in origin.Frames)
            {
                shot.Frames.Add(new Direct.Result.Frame
                {
                    Ball = Ball(frame.Ball),
                    Face = new Direct.Result.Face { Valid = frame.Face.Valid, Location = Vector(frame.Face.Location), Degree = Vector(frame.Face.Degree) },
                    Shaft = new Direct.Result.Shaft { Valid = frame.Shaft.Valid, Line = new Direct.Line { Start = Vector(frame.Shaft.Line.Start), End = Vector(frame.Shaft.Line.End) } },
                });
            }

            foreach (KeyValuePair<float, Result.Ball> ball in origin.Trajectory.Balls)
            {
                shot.Trajectory.Balls.Add(ball.Key, Ball(ball.Value));
            }

            foreach (KeyValuePair<Result.Label.EnumCategory, Result.Label> label in origin.Labels)
            {
                shot.Measurements[(int)label.Key] = new Direct.Result.Measurement { Name = label.Value.Name, Format = label.Value.Value };
                shot.Labels[(Direct.Result.Shot.EnumLabel)label.Key] = (int)label.Key;
            }

            Direct.Interface.Send(m_client, "Shot", shot);
        }

        public void ClearShot()
        {
            Direct.Interface.Send(m_client, "Reset", new Direct.Result.Reset { Shot = true });
        }

        static Direct.Result.Ball Ball(Result.Ball origin)
        {
            return new Direct.Result.Ball { Valid = origin.Valid, Location = Vector(origin.Location), Degree = Vector(origin.Degree) };
        }

        static Direct.Vector Vector(Vector origin)
        {
            return new Direct.Vector(origin.X, origin.Y, origin.Z);
        }

        void ReleaseNative()
        {
            m_client.Close();
        }
    }
}
