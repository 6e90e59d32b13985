/*
 * Describes one shot: who fired, with which gun, at what angle and for what bet, plus a shot id
 * and credit. The first constructor builds a bare shot with id and credit left at zero. The copy
 * constructor takes such a shot and stamps it with an id, and the last constructor sets every
 * value at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
namespace MinoDex.Dino
{
    public class Dino_GunShoot
    {
        int _playerId;
        int _gunType;
        float _shootAngle;
        double _betAmount;

        double _credit;
        long _shootId;
        public Dino_GunShoot(int _playerId, int _gunType, float _shootAngle, double _betAmount)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betAmount = _betAmount;
        }

        /// <summary>
        /// Copies player, gun, angle, bet and credit from the given shot and replaces only the id,
        /// so the source object stays unchanged.
        /// </summary>
        public Dino_GunShoot(Dino_GunShoot shoot, long _shootId)
        {
            this._playerId = shoot.playerId;
            this._gunType = shoot.gunType;
            // Reads the private field directly, which C# permits within the same class.
            this._shootAngle = shoot._shootAngle;
            this._betAmount = shoot.betAmount;
            this._credit = shoot.credit;
            this._shootId = _shootId;
        }

        public Dino_GunShoot(int _playerId, int _gunType, float _shootAngle, double _betAmount, long _shootId, double _credit)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betAmount = _betAmount;
            this._credit = _credit;
            this._shootId = _shootId;
        }
        public int playerId
        {
            get
            {
                return this._playerId;
            }
        }
        public int gunType
        {
            get
            {
                return this._gunType;
            }
        }
        public float shootAngle
        {
            get
            {
                return this._shootAngle;
            }
        }
        public double betAmount
        {
            get
            {
                return this._betAmount;
            }
        }
        public double credit 
        {
            get 
            {
                return this._credit; 
            }
        }
        public long shootId
        {
            get 
            {
                return this._shootId; 
            }
        }
    }
}
