using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Valvara.UI;

namespace Valvara.Manager
{
    /// <summary>
    /// 动物管理器
    /// </summary>
    public class AnimalManager : TransientSingleton<AnimalManager>
    {
        public List<Animal> animalList = new List<Animal>();

        /// <summary>
        /// 动物数量显示的序号（GamePanel）
        /// </summary>
        public int countIndex;

        /// <summary>
        /// 村庄的动物评分
        /// </summary>
        public int Point => animalList.Sum(x => x.GetConfig<AnimalConfig>().point);

        public void Init()
        {
            animalList.Clear();
            countIndex = 0;
        }

        public Animal CreatAnimal(AnimalConfig config, Vector2 pos)
        {
            Animal animal = new Animal(config, pos);
            animalList.Add(animal);
            // Runs after the animal is in animalList, so the count and point achievements already
            // see it.
            TransientSingleton<HandBookManager>.CurrentInstance.AddUnlock(config);
            TransientSingleton<AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Animal>(config.id);
            TransientSingleton<AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Animalnumber>();
            TransientSingleton<AchievementManager>.CurrentInstance.TaskAddByType<Achievement_Point>();
            return animal;
        }

        public void Remove(Animal animal)
        {
            animalList.Remove(animal);
        }

        public void AddAnimalCountIndex()
        {
            // Wraps over the label count. For example, with 3 labels, index 2 goes to 0. Max(1, …)
            // avoids modulo by zero when there are no labels, keeping the index at 0.
            countIndex = (countIndex + 1) % Mathf.Max(1, Singleton<UIManager>.Instance.GetPanel<GamePanel>().animalCountLabels.Length);
        }

        public void Update(float deltaTime)
        {
            // Count is re-read on each pass, so an animal added during the loop is updated in the
            // same pass.
            for (int i = 0; i < animalList.Count; i++)
            {
                animalList[i].Update(deltaTime);
            }
        }

        public void TickMin()
        {
            for (int i = 0; i < animalList.Count; i++)
            {
                animalList[i].TickMin();
            }
        }

        public void Tick01Min()
        {
            for (int i = 0; i < animalList.Count; i++)
            {
                animalList[i].Tick01Min();
            }
        }

        public void Serialize(XmlElement rootNode)
        {
            Scribe.SerializeInt(rootNode, "countIndex", ref countIndex);
            if (Scribe.mode == LoadSaveMode.Load)
            {
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    // Every saved entry loads as a plain Animal; its state comes from the node.
                    Animal animal = new Animal();
                    animal.Serialize(node as XmlElement);
                    animalList.Add(animal);
                }
            }
            else
            {
                foreach (Animal animal in animalList)
                {
                    animal.Serialize(Singleton<FileManager>.Instance.GetNode(rootNode, animal.GetType().Name));
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            animalList.Clear();
        }
    }
}
