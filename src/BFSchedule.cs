/*
 * Hosts a BRSchedule behind a WCF service. Its single instance serves every call, so the
 * BRSchedule built in the constructor is shared by all callers for the service's life.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;

namespace Mellelix.BFImplementation
{
    [DebuggerStepThrough]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class BFSchedule : BFBase
    {
        public BFSchedule()
        {
            _currentBRSchedule = new BRSchedule();
        }

        private BRSchedule CurrentBRSchedule
        {
            get
            {
                if (_currentBRSchedule == null)
                {
                    _currentBRSchedule = new BRSchedule();
                }
                return _currentBRSchedule;
            }
        }

        private BRSchedule _currentBRSchedule;

    }
}
