using Zenlanix.Coordinate;
using System.Collections.Generic;

namespace Zenlanix.Result
{
    /// <summary>
    /// ショットデータ
    /// </summary>
    public class Shot
    {
        #region プロパティ

        /// <summary>
        /// ショットナンバー
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// ボールスタート位置
        /// </summary>
        public Point BallStart { get; set; }

        /// <summary>
        /// ボール初速
        /// </summary>
        public float BallSpeed { get; set; }

        /// <summary>
        /// ローンチフラグ
        /// </summary>
        public uint LaunchFlag { get; set; }

        /// <summary>
        /// 打ち出し角
        /// </summary>
        public float LaunchAngle { get; set; }

        // 入射角
        public float Azimuth { get; set; }

        /// <summary>
        /// バックスピン有効フラグ
        /// </summary>
        public uint ValidSpin { get; set; } = 0;

        /// <summary>
        /// バックスピン
        /// </summary>
        public float BackSpin { get; set; }

        /// <summary>
        /// サイドスピン
        /// </summary>
        public float SideSpin { get; set; }

        #region クラブヘッドに関する値

        /// <summary>
        /// クラブプロパティが正しくなければ値を渡さない
        /// </summary>
        public bool ValidClub { get; set; } = false;

        /// <summary>
        /// インパクト前のヘッド速度
        /// </summary>
        public float ClubSpeed { get; set; }

        /// <summary>
        /// インパクト時のヘッド速度
        /// </summary>
        public float ClubSpeedAtImpact { get; set; }

        /// <summary>
        /// 左右打点位置
        /// 水平面内打点角度
        /// </summary>
        public float HorizontalPath { get; set; }

        /// <summary>
        /// 垂直面内打点角度
        /// </summary>
        public float VerticalPath { get; set; }

        /// <summary>
        /// フェースアングル
        /// </summary>
        public float FaceAngle { get; set; }

        /// <summary>
        /// フェース軸
        /// </summary>
        public float FAxis { get; set; }

        /// <summary>
        /// ロフト角
        /// </summary>
        public float Loft { get; set; }

        /// <summary>
        /// ライ角
        /// </summary>
        public float Lie { get; set; }

        /// <summary>
        /// 実効ロフト
        /// </summary>
        public float EffectiveLoft { get; set; }

        /// <summary>
        /// クロージングレートsec
        /// </summary>
        public float ClosingRateSec { get; set; }

        /// <summary>
        /// 点打撃位置水平方向
        /// </summary>
        public float HorizontalImpact { get; set; }

        /// <summary>
        /// 点打撃位置垂直方向
        /// </summary>
        public float VerticalImpact { get; set; }
        #endregion

        #region シミュレーションで計算する値

        /// <summary>
        /// Flight path keyed by time, in ascending order because SortedDictionary keeps keys
        /// sorted; each value is a Point for that instant. Null until assigned.
        /// </summary>
        public SortedDictionary<float, Point> Trajectorys { get; set; }

        /// <summary>
        /// Aerodynamic values per instant, keyed like Trajectorys so the same time key finds both
        /// the position and the factors behind it.
        /// </summary>
        public SortedDictionary<float, FlightFactor> TrajectorysFactors { get; set; }

        /// <summary>
        /// Roll path after the flight, keyed and ordered the same way as Trajectorys.
        /// </summary>
        public SortedDictionary<float, Point> BallRolls { get; set; }

        /// <summary>
        /// 飛距離
        /// </summary>
        public float Carry { get; set; }

        /// <summary>
        /// Ballの到達ポイント
        /// </summary>
        public Point BallPeak { get; set; }

        /// <summary>
        /// //Start to Stopまでの距離
        /// </summary>
        public float TotalDistance { get; set; }

        /// <summary>
        /// //Bounceからの追加距離
        /// </summary>
        public float Run { get; set; }

        /// <summary>
        /// //左右のずれ
        /// </summary>
        public float Offline { get; set; }

        /// <summary>
        /// 左右の着水角
        /// </summary>
        public float DescentAngle { get; set; }

        /// <summary>
        /// AttackAngle
        /// </summary>
        public float axisAngleX { get; set; }

        /// <summary>
        /// SpinLoft
        /// </summary>
        public float axisAngleY { get; set; }

        /// <summary>
        /// Third axis angle, set alongside axisAngleX and axisAngleY.
        /// </summary>
        public float axisAngleZ { get; set; }
        #endregion

        #endregion

        #region メソッド

        /// <summary>
        /// MemberwiseClone copies references, not objects: the clone shares BallStart, BallPeak and
        /// all three dictionaries with the original, so changing a Point or adding a key through
        /// one shows in the other. Only value-type fields such as Carry or BackSpin become
        /// independent.
        /// </summary>
        public Shot Clone()
        {
            // For separate paths, copy each dictionary and its Point and FlightFactor values with
            // their DeepCopy methods.
            return (Shot)MemberwiseClone();
        }


        #endregion    
    }
}
