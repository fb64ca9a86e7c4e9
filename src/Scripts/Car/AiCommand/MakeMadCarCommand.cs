/*
 * Command that makes the target car's controller go mad for `period`. `CopyFields` carries the
 * period over from a source command.
 */
using UnityEngine;


public class MakeMadCarCommand : TemplateCarCommand<MakeMadCarCommand>
{
    public float period = 1.0f;

    public MakeMadCarCommand()
    {
    }

    protected override void CopyFields(MakeMadCarCommand source)
    {
        period = source.period;
    }

    protected override void PerformCommand()
    {
        _target.CarController.BecomeMad(period);
    }
}
