using UnityEngine;

/// <summary>
/// Every string field must name a clip on this object's Animation component.
/// </summary>
public class WeaponAnimation : MonoBehaviour {

    //Настраиваем в инспекторе объекта Weapon (Третье оружие)
    public string
        Idle = "Idle",  //Стояние
        Reload = "Reload",  //Перезарядка
        Shoot = "Fire",  //Стрельба
        TakeIn = "TakeIn", //Убираем оружее в инвентарь
        TakeOut = "TakeOut";    //Достаем оружее из инвентаря
    //Анимация стрельбы
    public float FireAnimationSpeed = 1f;
    //Анимация достаем/убираем оружее
    public float TakeInOutSpeed = 1f;   //настройка скорости анимации

    string PlayThis;    //Что проигрывать

    FPScontroller motor;    //Двигатель
    GameObject player;  //Игрок

	/// <summary>
	/// After this, each clip played stops at its end instead of looping.
	/// </summary>
	void Awake ()   //Пробуждение
    {
        //Анимация по умолчанию стояне
        GetComponent<Animation>().Play(Idle);

        //Анимация исполняется только раз
       GetComponent<Animation>().wrapMode = WrapMode.Once;
	}

    //Метод выстрел
    public void Fire()
    {
        //Перемотать
        GetComponent<Animation>().Rewind(Shoot);
        //Указываем скорость сходную с настройками
        GetComponent<Animation>()[Shoot].speed = FireAnimationSpeed;
        //Считываем и проигрываем
        GetComponent<Animation>().Play(Shoot);
    }

    //Метод перезарядка
    public void Reloading(float reloadTime)
    {
        //Остановить
        GetComponent<Animation>().Stop(Reload);
        
        //Совмещаем  с общим временем скорострельности 
        GetComponent<Animation>()[Reload].speed = GetComponent<Animation>()[Reload].clip.length / reloadTime;
        // The speed set above stretches the clip to fill reloadTime: a 2 s clip with reloadTime 4
        // plays at 0.5. reloadTime must be above zero.
        GetComponent<Animation>().Rewind(Reload);    //Перемотать
        GetComponent<Animation>().Play(Reload);    //Проиграть
    }

    //Берем оружее
    public void takeIn()
    {
        // Rewinding and zeroing time restart the clip from the beginning, even when it is
        // mid-play.
        GetComponent<Animation>().Rewind(TakeIn);     //Перемотать
       
        GetComponent<Animation>()[TakeIn].speed = TakeInOutSpeed;      //Параметры анимации

        GetComponent<Animation>()[TakeIn].time = 0;       //Время анимации обнуляем
        GetComponent<Animation>().Play(TakeIn);       //Проигрываем
    }

    //Убираем оружее
    public void takeOut()
    {
        GetComponent<Animation>().Rewind(TakeOut);      //Перемотать
        
        GetComponent<Animation>()[TakeOut].speed = TakeInOutSpeed;     //Параметры анимации
       
        GetComponent<Animation>()[TakeOut].time = 0;      //Время анимации обнуляем
        GetComponent<Animation>().Play(TakeOut);      //Проигрываем
    }
}
