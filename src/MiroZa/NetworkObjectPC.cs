/*
 * Throttles how often the local player's position and facing are sent to the game server.
 * LateUpdate compares the current position with the last sent one (_prePos) and counts down a
 * timer (_time). A jump of more than 1 unit, or the timer running out, sends a run or dash packet.
 * The first still frame after moving sends a single stop packet. Reset, SendDashStart and the
 * skill hooks set _prePos and restart the timer, so the next periodic send waits a full interval.
 * isPause halts all of this.
 */
namespace MiroZa
{
    using UnityEngine;

    public class NetworkObjectPC : MonoBehaviour
    {
        #region Private Member

        private Transform _transform = null;

        private const float _brodcastTime = 0.3f; // 0.3초마다 한번씩 패킷전송
        private float _time = _brodcastTime;
        private Vector3 _prePos = Vector3.zero;

        private CharAnimator _charAnimator = null;
        #endregion
        
        public bool isPause = false;
        public bool isMove = false;

        #region Unity Event

        void Awake()
        {
            _transform = transform;
        }

        void Start()
        {
            _charAnimator = GetComponent<CharAnimator>();
            // Starting at zero rather than a full interval means the first moving frame sends at
            // once.
            _time = 0.0f;
            _prePos = _transform.position;
        }
        
        public void Reset()
        {
            _prePos = _transform.position;
            _time = _brodcastTime;
        }

        public void SendDashStart()
        {
            _prePos = _transform.position;
            _time = _brodcastTime;
            Network_Send.Instance.C2G_PcMove_Dash_Packet(_transform.position, _transform.eulerAngles.y);
        }

        void LateUpdate()
        {
            if (isPause) return;
            _time -= Time.deltaTime;
            // _prePos only changes when a packet goes out, so a player who halts between sends
            // keeps moving until the timer sends their final spot; the next frame then matches and
            // sends the stop.
            if (_prePos == _transform.position) //멈춘 상태(마지막 패킷)
            {
                if (isMove)
                {
                    // Clearing isMove keeps the stop packet to one per stop.
                    isMove = false;
                    Network_Send.Instance.C2G_PcMove_Stop_Packet(_transform.position, _transform.eulerAngles.y, MOVE_FLAG.MF_LAST);
                }
                return;
            }

            isMove = true;

            // Restarting the timer here also keeps the periodic check below from firing in the
            // same frame.
            if (Vector3.Distance(_prePos, _transform.position) > 1) //1보다 큰 거리 차이가 나면
            {
                _prePos = _transform.position;
                _time = _brodcastTime;
                if (_charAnimator != null && _charAnimator.IsRunningDash)
                {
                    Network_Send.Instance.C2G_PcMove_Dash_Packet(_transform.position, _transform.eulerAngles.y);
                }
                else
                {
                    Network_Send.Instance.C2G_PcMove_Run_Packet(_transform.position, _transform.eulerAngles.y);
                }
            }

            // At 60 fps, a 0.3 s interval is about 18 frames of small movement between sends.
            if (_time < 0.0f) //일정한 시간마다
            {
                _time = _brodcastTime;
                _prePos = _transform.position;
                if (_charAnimator != null && _charAnimator.IsRunningDash)
                {
                    Network_Send.Instance.C2G_PcMove_Dash_Packet(_transform.position, _transform.eulerAngles.y);
                }
                else
                {
                    Network_Send.Instance.C2G_PcMove_Run_Packet(_transform.position, _transform.eulerAngles.y);
                }
            }
        }

        public void OnSkill(int skillID, float speed)
        {

            _prePos = _transform.position;
            _time = _brodcastTime;
            // A stop is sent before the skill request, while OnDashSkill sends a dash packet
            // instead.
            Network_Send.Instance.C2G_PcMove_Stop_Packet(_transform.position, _transform.eulerAngles.y, MOVE_FLAG.MF_LAST);
            Network_Send.Instance.C2G_Sp_Execute_Ready_Packet(skillID);
        }

        public void OnDashSkill(ushort skillID)
        {
            _prePos = _transform.position;
            _time = _brodcastTime;

            Network_Send.Instance.C2G_PcMove_Dash_Packet(_transform.position, _transform.eulerAngles.y);
            Network_Send.Instance.C2G_Sp_Execute_Ready_Packet(skillID);
        }
        #endregion
    }
}
