/*
 * Holds one field, a CommonPlayer reference named Player.
 */
using JalveRa;

namespace MidaVel.PopupMediator
{
    public struct VoucherPopupVO
    {
        public CommonPlayer Player;
    }
}
